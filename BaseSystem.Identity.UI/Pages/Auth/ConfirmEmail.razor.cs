/*
 * Serves the /auth/confirm-email page, which confirms an address from a link token and can resend
 * the confirmation email. On first render it parses the token from the query string, sends it to
 * the backend and moves to the login page only on success. Resending uses the address stored in
 * AppState.EmailNotConfirm, which the reset-password dialog sets. When no address is stored, it
 * first opens EmailRequestDialog to ask for one. Both backend calls run through
 * StateWrapper.FetchData with a failure message.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Resources;
using BaseSystem.UI.Shared.Services;
using BaseSystem.UI.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using BaseSystem.Identity.UI.Components;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;

namespace BaseSystem.Identity.UI.Pages.Auth;

[Route("/auth/confirm-email")]
public partial class ConfirmEmail
{
    [Inject] IDialogService DialogService { get; set; }
    [Inject] AppState AppState { get; set; }
    [Inject] ISnackbar Snackbar { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] ApiService BackendService { get; set; }
    [Inject] IStringLocalizer<GlobalResources> Localizer { get; set; }

    StateWrapper StateWrapper;

    private async Task ResendConfirmationEmail()
    {
        // Asks for the address only when none is stored, for example when the page was opened
        // directly from an email link.
        if (string.IsNullOrEmpty(AppState.EmailNotConfirm))
        {
            var emailDialog = await DialogService.Show<EmailRequestDialog>("Email cím bekérés").Result;

            // A cancelled dialog or empty data leaves AppState unset, so the check below skips the
            // request.
            if (!emailDialog.Canceled && !string.IsNullOrEmpty(emailDialog.Data?.ToString()))
            {
                AppState.EmailNotConfirm = emailDialog.Data?.ToString();
            }
        }

        // Checked again because the dialog above may not have supplied an address.
        if (!string.IsNullOrEmpty(AppState.EmailNotConfirm))
        {
            await StateWrapper.FetchData(
                async () => await BackendService.Identity_Auth_ResendConfirmEmail(
                    new Identity_Email { Email = AppState.EmailNotConfirm }),
                resp =>
                {
                    // The callback ignores the response, so any feedback comes only from
                    // StateWrapper, using the message and flag passed below.
                    return Task.CompletedTask;
                },
                "Nem sikerült elküldeni a megerősítő emailt.",
                true
            );
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs only on the first render, so the token is not sent again on later re-renders.
        if (firstRender)
        {
            Uri uri = new Uri(NavigationManager.Uri);

            var queryDictionary = QueryHelpers.ParseQuery(uri.Query);

            // A link such as ?token=abc passes abc to the backend. With no token parameter,
            // nothing is sent and the page waits for a manual resend.
            if (queryDictionary.TryGetValue("token", out var token))
            {
                await StateWrapper.FetchData(
                    async () => await BackendService.Identity_Auth_ConfirmEmail(
                        new Identity_Token { Token = token }
                    ),
                    resp =>
                    {
                        if (resp?.Success == true)
                        {
                            // On failure the user stays here and can still resend the confirmation
                            // email.
                            NavigationManager.NavigateTo("/auth/login", false, false);
                        }
                        return Task.CompletedTask;
                    },
                    "Nem sikerült megerősíteni az email címet.",
                    true
                );
            }
        }
    }

}
