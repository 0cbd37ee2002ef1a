/*
 * Dialog that collects and validates an email address and hands it back as its result data,
 * without calling the backend. ConfirmEmail opens it when no unconfirmed address is stored.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Auth;

public partial class EmailRequestDialog
{
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }
    void Cancel() => MudDialog.Cancel();
    
    [Inject] IDialogService DialogService { get; set; }

    private Identity_Email Model { get; set; } = new Identity_Email();

    private GenericValidator<Identity_Email, Identity_Email_Validator> validator = new();

    StateWrapper StateWrapper;
    MudForm form;
    async Task OnSubmit()
    {
        await form.Validate();

        if (form.IsValid)
        {
            // The caller reads this value through the result's Data.ToString(). Cancel produces a
            // cancelled result with no address.
            MudDialog.Close(DialogResult.Ok(Model.Email));
        }
    }
}
