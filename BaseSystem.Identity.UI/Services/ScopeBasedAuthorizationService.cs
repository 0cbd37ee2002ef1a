/*
 * Answers whether the current user holds given scopes by comparing claims of type "scope" on the
 * provider's principal. Each requested name passes through `HashHelper.GetHash` first, and its
 * string form is compared. Unauthenticated users never pass. The array overload needs every entry
 * to match, so an empty array yields true for any authenticated user.
 */
using Microsoft.AspNetCore.Components.Authorization;

namespace BaseSystem.Identity.UI.Services
{
    public class ScopeBasedAuthorizationService : IScopeBasedAuthorizationService
    {
        private readonly AuthenticationStateProvider _authenticationStateProvider;
        private AuthenticationState authState = null!;

        public ScopeBasedAuthorizationService(AuthenticationStateProvider authenticationStateProvider)
        {
            _authenticationStateProvider = authenticationStateProvider;
        }

        public async Task<bool> HasScope(string[] scopes)
        {
            // The state is fetched fresh on every call; the field keeps only the most recent one.
            authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            return authState?.User is not null &&
                   authState.User.Identity is not null &&
                   authState.User.Identity.IsAuthenticated &&
                   scopes.Select(x => HashHelper.GetHash(x).ToString()).All(scope => authState.User.HasClaim("scope", scope));
        }

        public async Task<bool> HasScope(string scope)
        {
            authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            return authState is not null &&
                authState.User is not null &&
                authState.User.Identity is not null &&
                authState.User.Identity.IsAuthenticated &&
                authState.User.HasClaim("scope", HashHelper.GetHash(scope).ToString());
        }
    }
}
