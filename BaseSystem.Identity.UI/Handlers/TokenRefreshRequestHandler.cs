/*
 * Answers the mediator refresh request by sending the refresh token to the backend refresh
 * endpoint. The response passes to `SendSnackbar` together with a session-expired message. On
 * success the new pair is returned. Otherwise the frontend session is cleared and an
 * `ApplicationException` is thrown, so the state provider stores nothing and the HTTP call that
 * triggered the refresh fails.
 */
using BaseSystem.Core;
using BaseSystem.Identity.UI.Events;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared;
using MediatR;
using MudBlazor;

namespace BaseSystem.Identity.UI.Handlers
{
    public class TokenRefreshRequestHandler : IRequestHandler<TokenRefreshRequest, TokenRefreshResponse>
    {
        private readonly ApiService _backendService;
        private readonly ISnackbar _snackbar;
        private readonly AuthenticationService _authenticationService;

        public TokenRefreshRequestHandler(ApiService backendService, ISnackbar snackbar, AuthenticationService authenticationService)
        {
            _backendService = backendService;
            _snackbar = snackbar;
            _authenticationService = authenticationService;
        }
        public async Task<TokenRefreshResponse> Handle(TokenRefreshRequest request, CancellationToken cancellationToken)
        {
            Response<Identity_AccessToken_RefreshToken?> response = await _backendService.Identity_Auth_RefreshToken(new Identity_Token { Token = request.RefreshToken });
            DataService.ApiWrapper.SendSnackbar(response, _snackbar, "A munkamenet lejárt, vagy a bejelentkezési adatok már nem érvényesek. Kérjük, jelentkezzen be újra.");

            // A null response counts as failure, the same as `Success` being false.
            if (response?.Success == true)
            {
                return new TokenRefreshResponse
                {
                    AccessToken = response.Data.AccessToken,
                    RefreshToken = response.Data.RefreshToken
                };
            }

            // This clears session storage and republishes anonymous state before the exception
            // propagates.
            await _authenticationService.LogoutOnlyFrontend();
            throw new ApplicationException("A munkamenet lejárt, vagy a bejelentkezési adatok már nem érvényesek. Kérjük, jelentkezzen be újra.");
        }
    }
}
