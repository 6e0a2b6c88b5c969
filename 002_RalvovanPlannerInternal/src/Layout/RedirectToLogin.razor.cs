/*
 * Renders nothing and, as soon as it initializes, sends the browser to authentication/login
 * through the authentication library's NavigateToLogin helper.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace Ralvovan.Planner.Internal.Layout;

[Authorize]
public class RedirectToLogin : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {

    }

    protected override void OnInitialized()
    {
        Navigation.NavigateToLogin("authentication/login");
    }

    [Inject]
    private NavigationManager Navigation { get; set; }
}
