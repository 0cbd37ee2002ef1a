/*
 * Configures the WebAssembly host's dependency injection for the identity UI: MediatR handlers
 * from this assembly, a custom authentication state provider, session storage, the identity API
 * client, and the authentication, endpoint and scope-authorization services.
 */
using BaseSystem.Identity.UI.Authentication;
using BaseSystem.Identity.UI.Dependencies;
using BaseSystem.Identity.UI.Events;
using BaseSystem.Identity.UI.Handlers;
using BaseSystem.Identity.UI.Services;
using BaseSystem.UI.Shared;
using BaseSystem.UI.Shared.Attributes;
using Blazored.SessionStorage;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;

namespace BaseSystem.Identity.UI
{
    public class ServiceRegistration : IServiceRegistration
    {
        #region Public Methods

        public void RegisterServices(WebAssemblyHostBuilder builder)
        {
            // Scans the executing assembly so that its MediatR handlers are registered.
            builder.Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(Assembly.GetExecutingAssembly()));
            builder.Services.AddTransient<IRequestHandler<TokenRefreshRequest, TokenRefreshResponse>,
                TokenRefreshRequestHandler>();
            // Replaces the framework provider so components such as the user menu receive the
            // custom one; in WebAssembly a scoped service lives for the whole app.
            builder.Services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();
            builder.Services.AddBlazoredSessionStorage();
            builder.AddIdentityApiService();
            builder.Services.AddScoped<AuthenticationService>();
            builder.Services.AddSingleton<EndpointService>();
            // Registering it as IAuthorizationHandler lets the authorization system invoke it when
            // it evaluates requirements.
            builder.Services.AddSingleton<IAuthorizationHandler, HasScopesHandler>();
            builder.Services.AddScoped<IScopeBasedAuthorizationService, ScopeBasedAuthorizationService>();
        }

        #endregion Public Methods
    }
}
