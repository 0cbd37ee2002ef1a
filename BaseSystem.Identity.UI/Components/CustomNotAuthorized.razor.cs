/*
 * Shows the child content only to users who are not authorized, centered inside a fixed-width
 * column. It wraps an `AuthorizeView` that receives only a NotAuthorized template, so authorized
 * users get no output from this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace BaseSystem.Identity.UI.Components
{
    public class CustomNotAuthorized : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals because the renderer matches elements across
            // renders by them.
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "NotAuthorized", (RenderFragment<AuthenticationState>)((AuthenticationState context) => (RenderTreeBuilder contentBuilder) =>
            {
                contentBuilder.OpenElement(2, "div");
                contentBuilder.AddAttribute(3, "class", "flex h-full justify-center items-center");
                contentBuilder.OpenElement(4, "div");
                contentBuilder.AddAttribute(5, "class", "h-full flex flex-col w-[500px]");
                contentBuilder.AddContent(6, ChildContent);
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }
            ));
            builder.CloseComponent();
        }
    }
}
