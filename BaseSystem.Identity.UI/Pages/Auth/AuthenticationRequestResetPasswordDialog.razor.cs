/*
 * Collects an email address in a dialog and asks the backend to send a password-reset email for
 * it. After the form validates, the request runs through StateWrapper.FetchData, and the response
 * callback picks one of two outcomes. On success the dialog closes with a true result and a
 * message box tells the user to check their inbox. If the backend answers with the fixed
 * email-confirmation message instead, the user is sent to the confirm-email page, and the address
 * is stored in the shared AppState for that page to reuse.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared.Services;
using BaseSystem.UI.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using BaseSystem.UI.Shared.Components;

namespace BaseSystem.Identity.UI.Pages.Auth;

public partial class AuthenticationRequestResetPasswordDialog
{
    [CascadingParameter] MudDialogInstance MudDialog { get; set; }

    void Cancel() => MudDialog.Cancel();

    [Inject] AppState AppState { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] IDialogService DialogService { get; set; }
    [Inject] AuthenticationService AuthenticationService { get; set; }
    [Inject] ApiService BackendService { get; set; }

    private Identity_Email Model { get; set; } = new Identity_Email();

    /// <summary>
    /// Checks the Identity_Email model against the rules in Identity_Email_Validator.
    /// </summary>
    private GenericValidator<Identity_Email, Identity_Email_Validator> validator = new();

    StateWrapper StateWrapper;
    MudForm form;

    async Task OnSubmit()
    {
        // IsValid is read only after Validate has finished, so an unchecked form never reaches the
        // backend.
        await form.Validate();

        if (form.IsValid)
        {
            await StateWrapper.FetchData(
                async () => await BackendService.Identity_Auth_RequestResetPassword(Model),
                async resp =>
                {
                    // A null or failed response without the confirm message is left to the
                    // StateWrapper's failure snackbar.
                    if (resp?.Success == true)
                    {
                        // The dialog closes before the message box is awaited, so the caller gets
                        // Ok(true) without waiting for the user to dismiss the message.
                        MudDialog.Close(DialogResult.Ok(true));
                        await DialogService.ShowMessageBox("Jelszó visszaállítás",
                            "Az email sikeresen elküldve! " +
                            "Ellenőrizd az email fiókodat, és kövesd az utasításokat a jelszó visszaállításához.",
                            "Rendben");
                    }
                    else if (resp?.Message == "Kérjük, erősítse meg email címét")
                    {
                        NavigationManager.NavigateTo("/auth/confirm-email", forceLoad: false, replace: false);
                        // ConfirmEmail reads EmailNotConfirm when resending, so with this set the
                        // user is not asked for the address again.
                        AppState.EmailNotConfirm = Model.Email;
                    }
                },
                "Nem sikerült jelszó visszaállítási kérése.",
                false
            );
        }
    }

}
