using System.Text.Json;
using Microsoft.AspNetCore.Components.Authorization;

namespace Ralvovan.Planner.Internal.Services;

/// <summary>
/// What the layout needs to know of the signed-in user, read again on every navigation so that a
/// sign-in or sign-out is seen at once.
/// </summary>
public class SessionState(AuthenticationStateProvider authenticationStateProvider)
{
    public bool IsAuthenticated { get; private set; }

    /// <summary>
    /// The app role Admin, which Microsoft identity sends in the token's "roles" array; the
    /// signed-in account keeps that array as one claim holding its JSON text, e.g. ["Admin"].
    /// </summary>
    public bool IsAdmin { get; private set; }

    public async Task InitilizeAsync()
    {
        var user = (await authenticationStateProvider.GetAuthenticationStateAsync()).User;
        this.IsAuthenticated = user.Identity?.IsAuthenticated == true;
        this.IsAdmin = this.IsAuthenticated
            && user.FindAll("roles").Any(x => (x.Value.StartsWith('[') ? JsonSerializer.Deserialize<string[]>(x.Value) : [x.Value]).Contains("Admin"));
    }
}
