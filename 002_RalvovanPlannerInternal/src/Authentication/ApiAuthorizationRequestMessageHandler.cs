/*
 * Attaches access tokens for the configured API scope to outgoing requests whose address starts
 * with InternalApi:BaseAddress, so the named client that uses this handler sends authenticated
 * calls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;

namespace Ralvovan.Planner.Internal.Authentication;

public class ApiAuthorizationRequestMessageHandler : AuthorizationMessageHandler
{
    public ApiAuthorizationRequestMessageHandler(IAccessTokenProvider provider, NavigationManager navigation, IConfiguration configuration)
        : base(provider, navigation)
    {
        var scopes = new[] { "api://YOUR_API_APP_ID/access_as_user" };
        ConfigureHandler([configuration["InternalApi:BaseAddress"]], scopes);
    }
}
