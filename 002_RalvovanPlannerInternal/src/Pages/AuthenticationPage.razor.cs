/*
 * Hosts the platform's remote authenticator view at /authentication/{action} and passes the route
 * segment through as its Action. AllowAnonymous lets sign-in steps render here before the user is
 * authenticated.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Ralvovan.Planner.Internal.Pages;

[Authorize]
[AllowAnonymous]
[Route("/authentication/{action}")]
public class AuthenticationPage : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Microsoft.AspNetCore.Components.WebAssembly.Authentication.RemoteAuthenticatorView>(0);
        __builder.AddComponentParameter(1, "Action", Action);
        __builder.CloseComponent();
    }

    [Parameter]
    public string Action { get; set; }
}
