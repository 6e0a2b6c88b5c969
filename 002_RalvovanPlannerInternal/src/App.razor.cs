/*
 * Builds the root render tree in code: authentication state cascades into a Router, whose matched
 * routes render through AuthorizeRouteView and whose unmatched addresses get a message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Ralvovan.Planner.Internal.Layout;

namespace Ralvovan.Planner.Internal;

/// <summary>
/// Root component: routes every address to its page inside MainLayout. A page marked Authorize
/// sends a user who is not signed in to sign in, and shows a short message to a signed-in user
/// without the rights.
/// </summary>
public class App : ComponentBase
{
    /// <summary>
    /// Sequence numbers are fixed literals rising in source order; Blazor's diff matches frames by
    /// them, so keep them constant when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CascadingAuthenticationState>(0);
        // AuthorizeRouteView reads the cascaded authentication state, so the Router must sit
        // inside this ChildContent.
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(authBuilder =>
        {
            authBuilder.OpenComponent<Router>(2);
            authBuilder.AddComponentParameter(3, "AppAssembly", typeof(App).Assembly);
            // Found is called once per matched route with its RouteData and returns the fragment
            // to render.
            authBuilder.AddComponentParameter(4, "Found", (RenderFragment<RouteData>)(routeData => foundBuilder =>
            {
                foundBuilder.OpenComponent<AuthorizeRouteView>(5);
                foundBuilder.AddComponentParameter(6, "RouteData", routeData);
                foundBuilder.AddComponentParameter(7, "DefaultLayout", typeof(MainLayout));
                // Rendered instead of the page when its Authorize check fails.
                foundBuilder.AddComponentParameter(8, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorizedBuilder =>
                {
                    // A null Identity counts as signed out, so it is redirected rather than shown
                    // the message.
                    if (context.User.Identity?.IsAuthenticated != true)
                    {
                        notAuthorizedBuilder.OpenComponent<RedirectToLogin>(9);
                        notAuthorizedBuilder.CloseComponent();
                    }
                    else
                    {
                        notAuthorizedBuilder.AddMarkupContent(10, "<p role=\"alert\">Non hai i permessi per vedere questa pagina.</p>");
                    }
                }));
                foundBuilder.CloseComponent();
            }));
            // Used when no page route matches the address.
            authBuilder.AddComponentParameter(11, "NotFound", (RenderFragment)(notFoundBuilder =>
                notFoundBuilder.AddMarkupContent(12, "<p role=\"alert\">Pagina non trovata.</p>")));
            authBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
