/*
 * Logout flows that set the loading state around clearing the user session. `Logout` reads the
 * stored session and clears the frontend state. It then asks the backend to end the session using
 * the access token from the copy it read, and reports the result in a snackbar.
 * `LogoutOnlyFrontend` skips the backend and only clears storage and republishes the anonymous
 * state.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Authentication;
using BaseSystem.Identity.UI.Models;
using BaseSystem.UI.Shared;
using BaseSystem.UI.Shared.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

namespace BaseSystem.Identity.UI.Services
{
    public class AuthenticationService
    {
        private readonly CustomAuthenticationStateProvider _customAuthenticationStateProvider;
        private readonly ISnackbar _snackbar;
        private readonly ApiService _backendService;
        private readonly AppState _appState;

        public AuthenticationService(
            AuthenticationStateProvider authenticationStateProvider,
            ISnackbar snackbar,
            ApiService backendService,
            AppState appState)
        {
            // The registered provider must be `CustomAuthenticationStateProvider`, or construction
            // throws `InvalidCastException`.
            _customAuthenticationStateProvider = (CustomAuthenticationStateProvider)authenticationStateProvider;
            _snackbar = snackbar;
            _backendService = backendService;
            _appState = appState;
        }


        public async Task Logout()
        {
            _appState.SetLoading(true);

            UserSession? session = await _customAuthenticationStateProvider.GetUserSession();
            if (session != null)
            {
                // Storage is cleared before the backend call. The token sent afterwards comes from
                // the local `session` copy, which stays valid after removal.
                await _customAuthenticationStateProvider.UpdateAuthenticationState();

                Response response = await _backendService.Identity_Auth_Logout(new Identity_Token { Token = session.AccessToken });

                DataService.ApiWrapper.SendSnackbar(response, _snackbar, "Nem sikerült befejzni a munkamenetet.");
                if (response is not null && !response.Message.Equals("Hiba történt a kérés feldolgozása közben"))
                {
                    await _customAuthenticationStateProvider.UpdateAuthenticationState();
                }
            }
            _appState.SetLoading(false);
        }

        /// <summary>
        /// The refresh handler calls this when the backend refuses a refresh.
        /// </summary>
        public async Task LogoutOnlyFrontend()
        {
            _appState.SetLoading(true);
            await _customAuthenticationStateProvider.UpdateAuthenticationState();
            _appState.SetLoading(false);
        }
    }
}
