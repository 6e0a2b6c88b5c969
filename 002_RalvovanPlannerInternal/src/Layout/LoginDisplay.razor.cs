/*
 * Renders the sign-in area. AuthorizeView shows the signed-in user's name with a Logout button, or
 * shows a Login button when nobody is signed in. The buttons send the browser to the
 * authentication/login and authentication/logout routes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace Ralvovan.Planner.Internal.Layout;

[Authorize]
public class LoginDisplay : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Blazor's diffing matches elements between renders by these sequence numbers. Keep each
        // number unique and fixed to its position when editing.
        __builder.OpenComponent<AuthorizeView>(0);
        __builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)((context) => (authorizedBuilder) =>
        {
            authorizedBuilder.OpenElement(2, "span");
            authorizedBuilder.AddAttribute(3, "class", "me-3");
            authorizedBuilder.AddContent(4, context.User.Identity?.Name);
            authorizedBuilder.CloseElement();
            // Whitespace markup between the name and the button keeps them from touching in the
            // rendered HTML.
            authorizedBuilder.AddMarkupContent(5, "        \r\n        ");
            authorizedBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(6);
            authorizedBuilder.AddComponentParameter(7, "Content", "Logout");
            authorizedBuilder.AddComponentParameter(8, "CssClass", "e-inherit login");
            authorizedBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginLogout));
            authorizedBuilder.CloseComponent();
        }));
        __builder.AddAttribute(10, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (notAuthorizedBuilder) =>
        {
            notAuthorizedBuilder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(11);
            notAuthorizedBuilder.AddComponentParameter(12, "Content", "Login");
            notAuthorizedBuilder.AddComponentParameter(13, "CssClass", "e-inherit login");
            notAuthorizedBuilder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginLogin));
            notAuthorizedBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    [Inject]
    private NavigationManager Navigation { get; set; }

    private void BeginLogin(MouseEventArgs args)
    {
        Navigation.NavigateTo("authentication/login");
    }

    public void BeginLogout()
    {
        // NavigateToLogout starts the authentication library's sign-out flow rather than doing a
        // plain navigation to that route.
        Navigation.NavigateToLogout("authentication/logout");
    }
}
