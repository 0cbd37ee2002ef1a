/*
 * Keeps the signed-in user's access and refresh token pair in browser session storage under the
 * key "UserSession" and turns it into the Blazor authentication state. A session is built by
 * decoding the claims of both tokens, stored by `_UpdateAuthenticationState`, and then published.
 * Each state request reads the stored session back and rebuilds the principal from it. Before a
 * protected HTTP call, `ValidateAndRefreshTokenIfExpired` checks both expiry times. If needed, it
 * asks the mediator for a new pair, and the reply goes through the same update path, so storage
 * and published state change together.
 */
using BaseSystem.Identity.UI.Events;
using BaseSystem.Identity.UI.Extensions;
using BaseSystem.Identity.UI.Models;
using Blazored.SessionStorage;
using MediatR;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace BaseSystem.Identity.UI.Authentication
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly ISessionStorageService _sessionStorage;
        private readonly ILogger<CustomAuthenticationStateProvider> _logger;
        private readonly IMediator _mediator;
        /// <summary>
        /// The identity has no authentication type, so `IsAuthenticated` is false; one instance is
        /// shared by every anonymous result.
        /// </summary>
        private ClaimsPrincipal _anonymous = new ClaimsPrincipal(new ClaimsIdentity());

        public CustomAuthenticationStateProvider(ISessionStorageService sessionStorage,
            ILogger<CustomAuthenticationStateProvider> logger,
            IMediator mediator)
        {
            _sessionStorage = sessionStorage;
            _logger = logger;
            _mediator = mediator;
        }

        /// <summary>
        /// Any exception while reading or converting the stored session is logged, and the result
        /// falls back to anonymous, so callers never receive a failure from here.
        /// </summary>
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            try
            {
                UserSession? userSession = await GetUserSession();
                if (userSession == null)
                {
                    return new AuthenticationState(_anonymous);
                }

                List<Claim> claimsList = GetClaims(userSession);
                // The non-empty authentication type "JwtAuth" is what makes `IsAuthenticated`
                // true; an identity without a type would count as anonymous.
                ClaimsPrincipal claimsPrincipal = new ClaimsPrincipal(new ClaimsIdentity(claimsList, "JwtAuth"));
                return new AuthenticationState(claimsPrincipal);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(GetAuthenticationStateAsync));
                return new AuthenticationState(_anonymous);
            }
        }

        /// <summary>
        /// The claim helpers throw when a claim is missing (`ArgumentException`) or a time is not a
        /// nonzero integer (`InvalidDataException`). So the access token must carry name, email,
        /// sub, nbf, iat, iss, aud and exp, and the refresh token must carry exp. Scopes may be
        /// empty. Where a type occurs more than once, the first claim wins.
        /// </summary>
        public UserSession CreateUserSession(string accessToken, string refreshToken)
        {
            var handler = new JwtSecurityTokenHandler();
            JwtSecurityToken token = handler.ReadJwtToken(accessToken);
            JwtSecurityToken refresh = handler.ReadJwtToken(refreshToken);
            List<Claim> claims = token.Claims.ToList();
            List<Claim> refreshClaims = refresh.Claims.ToList();

            UserSession userSession = new UserSession
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken,
                Name = claims.GetValue(type: "name"),
                Email = claims.GetValue(type: "email"),
                Sub = claims.GetValue(type: "sub"),
                Scopes = claims.FindAll(c => c.Type == "scope").Select(c => c.Value).ToList(),
                NotBefore = claims.Get("nbf").GetDateTime(),
                IssuedAt = claims.Get("iat").GetDateTime(),
                Issuer = claims.GetValue("iss"),
                Audience = claims.GetValue("aud"),
                AccessTokenExpirationTime = claims.Get("exp").GetDateTime(),
                RefreshTokenExpirationTime = refreshClaims.Get("exp").GetDateTime(),
            };

            return userSession;
        }

        /// <summary>
        /// Update the AuthenticationsState from new AccessToken and RefreshToken. After that save to SessionStorage this UserSession.
        /// </summary>
        /// <param name="accessToken">new access token</param>
        /// <param name="refreshToken">new refresh token</param>
        /// <returns></returns>
        public async Task UpdateAuthenticationState(string accessToken, string refreshToken)
        {
            // If either token cannot be read, the exception leaves here before storage is touched,
            // so the previous session stays in place.
            UserSession userSession = CreateUserSession(accessToken, refreshToken);

            await _UpdateAuthenticationState(userSession);
        }

        /// <summary>
        /// Update the AuthenticationState as Anonyms and remove UserSession from SessionStorage.
        /// </summary>
        ///<returns></returns>
        public async Task UpdateAuthenticationState()
        {
            await _UpdateAuthenticationState(null);
        }

        /// <summary>
        /// Passing null clears the stored session; otherwise the session is stored. The new state
        /// is then read back from storage and published.
        /// </summary>
        private async Task _UpdateAuthenticationState(UserSession? userSession)
        {
            if (userSession != null)
            {
                await _sessionStorage.SaveItemEncryptedAsync("UserSession", userSession);
            }
            else
            {
                await _sessionStorage.RemoveItemAsync("UserSession");
            }

            // The state task is handed over unawaited; subscribers await it, and it reads the
            // value just saved or removed.
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        /// <summary>
        /// Reports expiry 15 seconds before the expiration time, e.g. exp 12:00:00 counts as
        /// expired from 11:59:45 on, so the token is refreshed before the server would refuse it.
        /// </summary>
        public bool IsTokenExpired(DateTime expirationTime)
        {
            // Both sides are local times, because `GetDateTime` converts the claim times to local
            // time and `DateTime.Now` is local.
            return DateTime.Now.AddSeconds(15) >= expirationTime;
        }

        public async Task<UserSession?> GetUserSession()
        {
            // Yields null when the key is absent or holds an empty string.
            return await _sessionStorage.ReadEncryptedItemAsync<UserSession?>("UserSession");
        }

        /// <summary>
        /// Name and Email use the standard claim types, so `Identity.Name` on the principal returns
        /// the user's name. Each scope becomes its own "scope" claim, which is what the scope
        /// authorization checks look for.
        /// </summary>
        private List<Claim> GetClaims(UserSession userSession)
        {
            var claims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, userSession.Name),
                new Claim(ClaimTypes.Email, userSession.Email),
                new Claim("Sub", userSession.Sub),
            };

            claims.Add(new Claim("AccessTokenExpirationTime", userSession.AccessTokenExpirationTime.ToString()));
            claims.Add(new Claim("Audience", userSession.Audience));
            claims.Add(new Claim("Issuer", userSession.Issuer));
            claims.Add(new Claim("IssuedAt", userSession.IssuedAt.ToString()));
            claims.Add(new Claim("NotBefore", userSession.NotBefore.ToString()));
            claims.Add(new Claim("Sub", userSession.Sub));
            claims.AddRange(userSession.Scopes.Select(s => new Claim("scope", s)));

            return claims;
        }

        /// <summary>
        /// Ellenőrzi, hogy a UserSession az érvényes-e, vagy lejárt-e a token, és szükség esetén frissíti.
        /// </summary>
        /// <returns>Érvényes Access Token</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<string> ValidateAndRefreshTokenIfExpired()
        {
            // Throws `ArgumentNullException` when no session is stored; `TokenHandler` lets it
            // escape, so the protected request is never sent.
            UserSession? userSession = await GetUserSession();
            if (userSession == null)
            {
                throw new ArgumentNullException(nameof(userSession));
            }

            string accessToken = userSession.AccessToken;

            // When the refresh token has expired the stored session is cleared and the call fails
            // as one without a session.
            if (IsTokenExpired(userSession.RefreshTokenExpirationTime))
            {
                await UpdateAuthenticationState();
                throw new ArgumentNullException(nameof(userSession));
            }

            // The refresh-token check runs first, so a refresh is only attempted while the refresh
            // token is still outside its 15-second margin.
            if (IsTokenExpired(userSession.AccessTokenExpirationTime))
            {
                accessToken = await RefreshToken(userSession, accessToken);
            }

            return accessToken;
        }

        private async Task<string> RefreshToken(UserSession userSession, string accessToken)
        {
            // The handler throws after a frontend logout when the backend refuses, so in that case
            // nothing is stored here. On success both new tokens are parsed and replace the stored
            // session.
            TokenRefreshResponse result = await _mediator.Send(new TokenRefreshRequest { RefreshToken = userSession.RefreshToken });
            accessToken = result.AccessToken;
            await UpdateAuthenticationState(accessToken, result.RefreshToken);

            return accessToken;
        }

        /// <summary>
        /// Refreshes unconditionally, whatever the expiry times say; it fails the same way when no
        /// session exists.
        /// </summary>
        public async Task Refresh()
        {
            UserSession? userSession = await GetUserSession();
            if (userSession == null)
            {
                throw new ArgumentNullException(nameof(userSession));
            }

            await RefreshToken(userSession, userSession.AccessToken);
        }
    }
}
