using Microsoft.JSInterop;

namespace BaseSystem.Identity.UI;

// This class provides an example of how JavaScript functionality can be wrapped
// in a .NET class for easy consumption. The associated JavaScript module is
// loaded on demand when first needed.

public class ExampleJsInterop : IAsyncDisposable
{
    /// <summary>
    /// The module import runs once, on the first Prompt call, and every later call reuses the same
    /// task.
    /// </summary>
    private readonly Lazy<Task<IJSObjectReference>> moduleTask;

    public ExampleJsInterop(IJSRuntime jsRuntime)
    {
        moduleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>(
            "import", "./_content/BaseSystem.Identity.UI/exampleJsInterop.js").AsTask());
    }

    public async ValueTask<string> Prompt(string message)
    {
        var module = await moduleTask.Value;
        return await module.InvokeAsync<string>("showPrompt", message);
    }

    public async ValueTask DisposeAsync()
    {
        // Only dispose the module if it was imported, so disposing never triggers a fresh import.
        if (moduleTask.IsValueCreated)
        {
            var module = await moduleTask.Value;
            await module.DisposeAsync();
        }
    }
}
