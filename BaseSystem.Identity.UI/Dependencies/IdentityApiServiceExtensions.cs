using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using BaseSystem.Identity.UI.DelegatingHandlers;
using Polly;
using Polly.Timeout;
using BaseSystem;
using BaseSystem.Core;

namespace BaseSystem.Identity.UI.Dependencies
{
    /// <summary>
    /// Registers the Identity HttpClient with token attachment, retries and timeout, and ApiService
    /// on top of it.
    /// </summary>
    public static class IdentityApiServiceExtensions
    {
        /// <summary>
        /// IdentityProvider rendszer API szolgáltatásainak regisztrációja.
        /// </summary>
        /// <param name="builder">Blazor Wasm builder</param>
        /// <returns>Konfigurált <see cref="WebAssemblyHostBuilder"/> példány.</returns>
        /// <exception cref="ArgumentNullException">Hiányzó BACKEND_URL konfiguráció.</exception>
        public static WebAssemblyHostBuilder AddIdentityApiService(this WebAssemblyHostBuilder builder)
        {
            var backendUrl = builder.Configuration["BACKEND_URL"];
            if (String.IsNullOrEmpty(backendUrl))
            {
                throw new ArgumentNullException(nameof(backendUrl));
            }

            builder.Services.AddScoped<TokenHandler>();
            // Each attempt times out after 15 seconds; the policy is added last, so it sits inside
            // the retry handler and applies per attempt.
            AsyncTimeoutPolicy<HttpResponseMessage> timeoutPolicy = Policy.TimeoutAsync<HttpResponseMessage>(15);

            // IdentityProvider HttpClient regisztráció
            builder.Services.AddHttpClient("IdentityClient")
            .AddTransientHttpErrorPolicy(policy => policy.WaitAndRetryAsync(new[]
            {
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(5),
            }))
            .AddPolicyHandler(timeoutPolicy);

            // ApiService regisztráció
            // TokenHandler comes from the app's own scope, not the factory's, so it shares the
            // provider the components use; the named client's retry and timeout sit below it.
            builder.Services.AddScoped(sp =>
            {
                TokenHandler tokenHandler = sp.GetRequiredService<TokenHandler>();
                tokenHandler.InnerHandler = sp.GetRequiredService<IHttpMessageHandlerFactory>().CreateHandler("IdentityClient");
                return new ApiService(new HttpClient(tokenHandler) { BaseAddress = new Uri(backendUrl) });
            });

            return builder;
        }
    }
}
