/*
 * Outgoing HTTP handler that attaches a bearer token to requests whose method and path are
 * registered as protected. A token that is close to expiry is refreshed first.
 */
using BaseSystem.Identity.UI.Authentication;
using BaseSystem.Identity.UI.Services;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;

namespace BaseSystem.Identity.UI.DelegatingHandlers
{
    public class TokenHandler : DelegatingHandler
    {
        private readonly CustomAuthenticationStateProvider _stateProvider;
        private readonly EndpointService _endpoint;

        public TokenHandler(AuthenticationStateProvider authenticationStateProvider, EndpointService endpoint)
        {
            // The registered state provider must be `CustomAuthenticationStateProvider`, otherwise
            // construction fails with an `InvalidCastException`.
            _stateProvider = (CustomAuthenticationStateProvider)authenticationStateProvider;
            _endpoint = endpoint;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The leading slash is dropped, e.g. "/api/users?id=1" becomes "api/users?id=1". This
            // must equal a registered path exactly, query included, or `EndpointIsProtected`
            // throws.
            if (_endpoint.EndpointIsProtected(request.Method.ToString(), request.RequestUri!.PathAndQuery.Substring(1)))
            {
                // A missing session or a failed refresh throws here and aborts the request before
                // it is sent.
                string accessToken = await _stateProvider.ValidateAndRefreshTokenIfExpired();
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
