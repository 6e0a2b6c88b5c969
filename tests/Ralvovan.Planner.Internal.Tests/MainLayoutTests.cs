/*
 * Renders MainLayout with bUnit as a signed-in user whose roles claim holds the roles as one JSON
 * array text. Checks that admin pages send non-admins back to the root, and that the menu marks
 * the current page. RenderAt must run before any navigation check, because it sets the navigation
 * field the assertions read.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Ralvovan.Planner.Internal.Layout;
using Ralvovan.Planner.Internal.Services;

namespace Ralvovan.Planner.Internal.Tests;

public class MainLayoutTests : BunitContext
{
    /// <summary>
    /// Set by RenderAt and read afterwards to check where the layout sent the browser.
    /// </summary>
    private NavigationManager navigation;

    /// <summary>
    /// Signs the user in, opens the address and renders the layout there.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderAt(string address, string user, params Claim[] claims)
    {
        this.Services.AddScoped<SessionState>();
        this.AddAuthorization().SetAuthorized(user).SetClaims(claims);
        this.navigation = this.Services.GetRequiredService<NavigationManager>();
        this.navigation.NavigateTo(address);
        return this.Render<MainLayout>();
    }

    [Fact]
    public void NonAdminAskingForAnAdminPage_IsSentToTheRoot()
    {
        var layout = this.RenderAt("/teamTasks", "anna", new Claim("roles", "[\"Reader\"]"));

        // The redirect may come after the first render, so the check waits for it.
        layout.WaitForAssertion(() => Assert.Equal("http://localhost/", this.navigation.Uri));
        layout.Find("button.menu").Click();
        // After the redirect, the root is the entry marked active.
        Assert.Equal("/", layout.Find("li.e-active a").GetAttribute("href"));

        // An allowed page keeps its query string.
        layout.InvokeAsync(() => this.navigation.NavigateTo("/personalTasks?id=5"));
        Assert.Equal("http://localhost/personalTasks?id=5", this.navigation.Uri);
    }

    [Fact]
    public void Admin_StaysAndTheMenuMarksTheCurrentPage()
    {
        // As the signed-in account holds the token's roles array: one claim with its JSON text.
        var layout = this.RenderAt("/teamTimeEntries", "marco", new Claim("roles", "[\"Reader\",\"Admin\"]"));
        Assert.Contains("marco", layout.Find("header").TextContent);
        Assert.Empty(layout.FindAll("aside"));

        layout.Find("button.menu").Click();
        // With the Admin role, the three menu entries are all listed.
        Assert.Equal(["Home", "Task del team", "Tempi tracciati"], layout.FindAll("li a").Select(x => x.TextContent));
        Assert.Equal("/teamTimeEntries", layout.Find("li.e-active a").GetAttribute("href"));
        Assert.Equal("http://localhost/teamTimeEntries", this.navigation.Uri);

        layout.InvokeAsync(() => this.navigation.NavigateTo("/teamTasks"));
        // The active mark follows navigation, so this waits for the next render.
        layout.WaitForAssertion(() => Assert.Equal("/teamTasks", layout.Find("li.e-active a").GetAttribute("href")));
        layout.Find("button.menu").Click();
        // The second click leaves no aside, as before the menu was first opened.
        Assert.Empty(layout.FindAll("aside"));
    }
}
