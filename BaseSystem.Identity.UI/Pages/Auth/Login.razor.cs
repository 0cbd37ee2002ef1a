/*
 * Runs a login page: on startup it reads a returnUrl query parameter and keeps it only if it
 * resolves to the app's own scheme and host. Submitting validates the form, then passes the login
 * call, a response handler and a message string to StateWrapper.FetchData. A response with the
 * exact confirmation message text sends the user to the email-confirm page. A successful response
 * hands both tokens to the custom authentication provider and then navigates to returnUrl.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Authentication;
using BaseSystem.Identity.UI.Resources;
using BaseSystem.UI.Shared;
using BaseSystem.UI.Shared.Components;
using BaseSystem.UI.Shared.Helpers;
using BaseSystem.UI.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using MudBlazor;
using System.Text.Json;

namespace BaseSystem.Identity.UI.Pages.Auth
{
    [Route("/auth/login")]
    public partial class Login
    {
        private StateWrapper StateWrapper;
        private MudForm form;
        /// <summary>
        /// This is the default target after login, replaced only by a non-empty query value that
        /// passes IsLocalUrl.
        /// </summary>
        private string returnUrl = "/";
        private Identity_Email_Password Model = new Identity_Email_Password();
        private GenericValidator<Identity_Email_Password, Identity_Email_Password_Validator> validator = new GenericValidator<Identity_Email_Password, Identity_Email_Password_Validator>();

        [Inject] private AppState AppState { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private ApiService BackendService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IStringLocalizer<GlobalResources> Localizer { get; set; }

        #region Events
        protected override void OnInitialized()
        {
            var uri = new Uri(NavigationManager.Uri);
            if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("returnUrl", out var url) && !string.IsNullOrEmpty(url) && IsLocalUrl(url))
            {
                returnUrl = url;
            }
        }
        #endregion

        private bool IsLocalUrl(string url)
        {
            var baseUri = new Uri(NavigationManager.BaseUri);
            // A relative path combined with baseUri inherits its scheme and authority, whereas an
            // absolute URL keeps its own and must match both, port included through Authority.
            return Uri.TryCreate(baseUri, url, out var target)
                && string.Equals(target.Scheme, baseUri.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(target.Authority, baseUri.Authority, StringComparison.OrdinalIgnoreCase);
        }

        #region Methods
        private async Task OnSubmit()
        {
            // Validate runs the rules first, so IsValid reflects the current Model.
            await form.Validate();
            if (form.IsValid)
            {
                await StateWrapper.FetchData(async () =>
                    await BackendService.Identity_Auth_Login(Model),
                    async resp =>
                    {
                        // A null response leaves the user on the page.
                        if (resp == null) return;

                        if (resp.Message.Equals("Kérjük, erősítse meg email címét a bejelentkezéshez."))
                        {
                            NavigationManager.NavigateTo("/auth/confirm-email");
                            // The email is kept in AppState.EmailNotConfirm for use beyond this
                            // page.
                            AppState.EmailNotConfirm = Model.Email;
                        }
                        else if (resp.Success)
                        {
                            // The cast throws InvalidCastException unless the registered provider
                            // is a CustomAuthenticationStateProvider, and the update is awaited
                            // before navigation.
                            await ((CustomAuthenticationStateProvider)AuthenticationStateProvider).UpdateAuthenticationState(resp.Data.AccessToken, resp.Data.RefreshToken);

                            NavigationManager.NavigateTo(returnUrl);
                        }
                    },
                    "Nem sikerült bejelentkezni.");
            }
        }
        #endregion
    }
}
