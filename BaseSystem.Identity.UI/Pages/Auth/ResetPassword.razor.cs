/*
 * Completes a password reset using a token taken from the page URL. After the first render it
 * reads the "token" query parameter into Model.Token. On submit it validates the form, sends the
 * model to the reset endpoint, and on success shows a message box and then moves to the login
 * page. The token has no other source on this page, so submitting depends on that first-render
 * step.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Components;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using BaseSystem.UI.Shared.Services;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Microsoft.Extensions.Primitives;
using BaseSystem.Identity.UI.Resources;
using Key = BaseSystem.UI.Shared.Helpers.Key;

namespace BaseSystem.Identity.UI.Pages.Auth
{
    public partial class ResetPassword
    {
        [Inject]
        private IDialogService DialogService { get; set; } = null!;

        [Inject]
        private AppState AppState { get; set; } = null!;

        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private ApiService BackendService { get; set; } = null!;

        [Inject]
        private IStringLocalizer<GlobalResources> Localizer { get; set; } = null!;

        private StateWrapper StateWrapper = null!;

        private Identity_Token_Password_ConfirmPassword Model = new();

        private GenericValidator<Identity_Token_Password_ConfirmPassword, Identity_Token_Password_Validator> validator = new();

        private MudForm form = null!;

        private async Task OnSubmit()
        {
            // Validation must finish before IsValid is read, so the check reflects the current
            // input.
            await form.Validate();

            if(form.IsValid)
            {
                await StateWrapper.FetchData(async () =>
                {
                    return await BackendService.Identity_Auth_ResetPassword(Model);
                }, async resp =>
                {
                    // On failure the user stays on the page with the entered values intact.
                    if (resp?.Success ?? false)
                    {
                        // Awaiting the message box means navigation happens only after the user
                        // closes it.
                        await DialogService.ShowMessageBox(
                            "Jelszó Visszaállítás", 
                            "Jelszavad sikeresen visszaállítottuk! Most már bejelentkezhetsz az új jelszavad használatával. Ha további segítségre van szükséged, kérjük, vedd fel velünk a kapcsolatot.",
                            "Rendben");
                        NavigationManager.NavigateTo("/auth/login");
                    }
                }, "Nem sikerült beállítani az új jelszót.", true);
            }
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // NavigationManager.Uri is absolute, so for ".../reset?token=abc" the query is
                // "?token=abc" and the token becomes "abc".
                var uri = new Uri(NavigationManager.Uri);
                if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("token", out StringValues token))
                {
                    // StringValues.ToString joins repeated values with commas, so
                    // "token=a&token=b" gives "a,b".
                    Model.Token = token.ToString();
                }
                else
                {
                    // A URL without a token stops the page here instead of leaving Model.Token
                    // unset.
                    throw new Exception("Nem sikerült beolvasni a tokent");
                }
            }
        }
    }
}
