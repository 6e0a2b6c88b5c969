using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;

namespace Ralvovan.Planner.Internal.Layout;

[Authorize]
public class LoginDisplay : ComponentBase
{
    /// <summary>
    /// Signed-in users see their name and a Logout button; everyone else sees only a Login button.
    /// The sequence numbers passed to the builder must stay fixed per call site so render diffing
    /// can match frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<AuthorizeView>(0);
        __builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)((context) => (__builder2) =>
        {
            __builder2.OpenElement(2, "span");
            __builder2.AddAttribute(3, "class", "me-3");
            // Identity.Name may be null, in which case the span renders empty.
            __builder2.AddContent(4, context.User.Identity?.Name);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(5, "        \r\n        ");
            __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(6);
            __builder2.AddComponentParameter(7, "Content", "Logout");
            __builder2.AddComponentParameter(8, "CssClass", "e-inherit login");
            // NavigateToLogout carries the navigation state the authentication page needs in order
            // to accept a sign-out; a plain NavigateTo to the same path does not sign the user
            // out.
            __builder2.AddComponentParameter(9, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(BeginLogout))));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(10, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (__builder2) =>
        {
            __builder2.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(11);
            __builder2.AddComponentParameter(12, "Content", "Login");
            __builder2.AddComponentParameter(13, "CssClass", "e-inherit login");
            __builder2.AddComponentParameter(14, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (System.Action<Microsoft.AspNetCore.Components.Web.MouseEventArgs>)(e => BeginLogin(e)))));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    [Inject]
    private NavigationManager Navigation { get; set; }

    private void BeginLogin(Microsoft.AspNetCore.Components.Web.MouseEventArgs args)
    {
        // This is a plain navigation, so no return URL is passed along.
        Navigation.NavigateTo("authentication/login");
    }

    public void BeginLogout()
    {
        Navigation.NavigateToLogout("authentication/logout");
    }
}
