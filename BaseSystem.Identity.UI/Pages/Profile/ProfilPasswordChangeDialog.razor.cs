/*
 * Shows a password-change dialog. OnSubmit validates the form and sends Model to the backend's
 * change-my-password call through StateWrapper.FetchData. On a successful response it closes the
 * dialog with an Ok(true) result and then logs the user out on the frontend only. A failed or null
 * response leaves the dialog open, so the input can be corrected and sent again.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared.Attributes;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Profile
{
    [RequiredScopes(new[] { "Identity_User_ChangeMyPassword" })]
    public partial class ProfilPasswordChangeDialog : ComponentBase
    {
        private StateWrapper StateWrapper = default!;
        private MudForm form = default!;

        [CascadingParameter]
        private MudDialogInstance MudDialog { get; set; } = default!;

        private void Cancel() => MudDialog.Cancel();

        private async Task OnSubmit()
        {
            // IsValid is read only after the awaited validation finishes, so it reflects the
            // current field values.
            await form.Validate();

            if (form.IsValid)
            {
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_User_ChangeMyPassword(Model);
                }, async (resp) =>
                {
                    if (resp?.Success ?? false)
                    {
                        // The dialog is closed with its result before the logout call runs.
                        MudDialog.Close(DialogResult.Ok(true));
                        await AuthenticationService.LogoutOnlyFrontend();
                    }
                }, "Nem sikerült megváltoztatni a jelszót!", showSuccessSnackbar: true);
            }
        }

        [Inject] private AuthenticationService AuthenticationService { get; set; } = default!;
        [Inject] private ApiService BackendService { get; set; } = default!;

        Identity_OldPassword_NewPassword Model { get; set; } = new Identity_OldPassword_NewPassword();

        GenericValidator<Identity_OldPassword_NewPassword, Identity_OldPassword_NewPassword_Validator> validator = new GenericValidator<Identity_OldPassword_NewPassword, Identity_OldPassword_NewPassword_Validator>();
    }
}
