/*
 * Declares asynchronous yes-or-no checks for a single scope name or for an array of scope names.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;

namespace BaseSystem.Identity.UI.Services;

public interface IScopeBasedAuthorizationService
{
    Task<bool> HasScope(string scope);
    Task<bool> HasScope(string[] scopes);
}
