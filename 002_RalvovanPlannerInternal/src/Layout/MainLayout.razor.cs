/*
 * Wraps each authorized page in an app bar, a collapsible tree-view sidebar and a content area,
 * and keeps the highlighted sidebar entry in step with the current address. OnInitialized hooks
 * LocationChanged to the NavigationManager and also runs it once. Each run waits for SessionState
 * to load. It then sends non-admins whose first path segment is outside the allowed list back to
 * the root, and marks the matching SidebarItem as selected. BuildRenderTree reads IsSidebarOpen,
 * SidebarItems and SidebarSelection, and the menu button and the tree view write the first and
 * last of these back.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvovan.Planner.Internal.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Navigations;

namespace Ralvovan.Planner.Internal.Layout;

[Authorize]
public class MainLayout : LayoutComponentBase
{
    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required SessionState Session { get; set; }
    
    /// <summary>
    /// Starts closed; the app-bar menu button flips it, and the next render passes it to the
    /// sidebar's IsOpen.
    /// </summary>
    private bool IsSidebarOpen { get; set; } = false;

    /// <summary>
    /// Each entry passes id, text, icon classes, no children, no parent and its route. The first
    /// entry is the fallback selection when no route matches, so it should stay the root route.
    /// </summary>
    private List<SidebarItem> SidebarItems { get; } =
    [
        new("home", "Home", "e-icons e-home", false, null, "/"),
        new("teamTasks", "Task del team", "e-icons e-check-box", false, null, "/teamTasks"),
        new("teamTimeEntries", "Tempi tracciati", "e-icons e-clock", false, null, "/teamTimeEntries"),
    ];

    /// <summary>
    /// First path segments a non-admin may open besides the root. The match is exact and
    /// case-sensitive on that segment alone, so deeper paths under these names pass too.
    /// </summary>
    private static readonly string[] _allowedNotAdminPages = ["authentication", "personalTasks"];

    private string[] SidebarSelection { get; set; }

    protected override void OnInitialized()
    {
        // Later navigations arrive through this event; the direct call below covers the starting
        // address, which raises no event.
        this.NavigationManager.LocationChanged += (s, a) => this.LocationChanged();

        this.LocationChanged();
    }

    private async void LocationChanged()
    {
        // Awaited on every navigation so IsAuthenticated and IsAdmin are read only after the
        // session has loaded; an unauthenticated run changes neither the selection nor the
        // address.
        await this.Session.InitilizeAsync();
        if (!this.Session.IsAuthenticated)
        {
            return;
        }

        // This keeps only the first path segment, without the query or fragment. For example,
        // base + "personalTasks/5" and base + "personalTasks?id=5" both give "personalTasks".
        var url = this.NavigationManager.Uri.Replace(this.NavigationManager.BaseUri, "");
        url = url.Split('/', '?', '#')[0];
        // An empty segment is the root, which anyone may open. After a redirect this method runs
        // again with an empty segment, which passes and selects Home.
        if (!this.Session.IsAdmin && !string.IsNullOrEmpty(url) && !_allowedNotAdminPages.Contains(url))
        {
            this.NavigationManager.NavigateTo("/", false, false);
            return;
        }

        // Clears every flag first so that only one entry ends up selected.
        this.SidebarItems.ForEach(x => x.Selected = false);

        // Routes are stored with a leading slash, so "teamTasks" matches "/teamTasks" and the
        // empty segment matches "/". "personalTasks" matches no entry and falls through to the
        // first entry.
        var item = this.SidebarItems.FirstOrDefault(x => x.Url == "/" + url);
        if (item != null)
        {
            item.Selected = true;
            this.SidebarSelection = new[] { item.NodeId };
        }
        else
        {
            this.SidebarItems[0].Selected = true;
            this.SidebarSelection = new[] { this.SidebarItems[0].NodeId };
        }

        // A plain event handler gets no automatic re-render, so one is requested here to show the
        // new selection.
        this.StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "page");
        __builder.AddAttribute(2, "b-oymxhb6z4j");

        __builder.OpenComponent<SfAppBar>(3);
        __builder.AddComponentParameter(4, "ColorMode", AppBarColor.Primary);
        __builder.AddAttribute(5, "ChildContent", (RenderFragment)(appBarBuilder =>
        {
            appBarBuilder.OpenComponent<SfButton>(6);
            appBarBuilder.AddComponentParameter(7, "CssClass", "e-inherit menu");
            appBarBuilder.AddComponentParameter(8, "IconCss", "e-icons e-menu");
            // Using this layout as receiver re-renders it after the toggle, which sends the new
            // IsOpen to the sidebar.
            appBarBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { this.IsSidebarOpen = !this.IsSidebarOpen; }));
            appBarBuilder.CloseComponent();

            appBarBuilder.AddMarkupContent(11, "<span class=\"ms-3\" b-oymxhb6z4j>RALVOVAN Planner</span>");

            appBarBuilder.OpenComponent<AppBarSpacer>(12);
            appBarBuilder.CloseComponent();

            appBarBuilder.OpenComponent<LoginDisplay>(14);
            appBarBuilder.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<SfSidebar>(16);
        __builder.AddComponentParameter(17, "Target", ".main-content");
        __builder.AddComponentParameter(18, "IsOpen", this.IsSidebarOpen);
        __builder.AddComponentParameter(19, "Width", "250px");
        __builder.AddComponentParameter(20, "MediaQuery", "(min-width: 600px)");
        __builder.AddComponentParameter(21, "Animate", true);
        __builder.AddAttribute(22, "ChildContent", (RenderFragment)(sidebarBuilder =>
        {
            sidebarBuilder.OpenElement(23, "div");
            sidebarBuilder.AddAttribute(24, "b-oymxhb6z4j");

            sidebarBuilder.OpenComponent<SfTreeView<SidebarItem>>(25);
            sidebarBuilder.AddComponentParameter(26, "CssClass", "main-treeview");
            sidebarBuilder.AddComponentParameter(27, "FullRowNavigable", true);
            sidebarBuilder.AddComponentParameter(28, "SelectedNodes", this.SidebarSelection);
            // Keeps SidebarSelection in step with user clicks; the next LocationChanged run
            // overwrites it anyway.
            sidebarBuilder.AddComponentParameter(29, "SelectedNodesChanged", EventCallback.Factory.Create<string[]>(this, value => { this.SidebarSelection = value; }));
            sidebarBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(treeBuilder =>
            {
                // Fields are bound by property name as strings, so renaming a SidebarItem property
                // breaks the mapping without a compile error. NavigateUrl makes a node click
                // navigate, which fires LocationChanged.
                treeBuilder.OpenComponent<TreeViewFieldsSettings<SidebarItem>>(31);
                treeBuilder.AddComponentParameter(32, "Id", "NodeId");
                treeBuilder.AddComponentParameter(33, "Text", "NodeText");
                treeBuilder.AddComponentParameter(34, "IconCss", "IconCss");
                treeBuilder.AddComponentParameter(35, "DataSource", this.SidebarItems);
                treeBuilder.AddComponentParameter(36, "HasChildren", "HasChild");
                treeBuilder.AddComponentParameter(37, "ParentID", "ParentId");
                treeBuilder.AddComponentParameter(38, "NavigateUrl", "Url");
                treeBuilder.CloseComponent();
            }));
            sidebarBuilder.CloseComponent();

            sidebarBuilder.CloseElement();
        }));
        __builder.CloseComponent();

        __builder.OpenElement(40, "div");
        __builder.AddAttribute(41, "class", "main-content");
        __builder.AddAttribute(42, "b-oymxhb6z4j");
        __builder.OpenElement(43, "div");
        __builder.AddAttribute(44, "class", "content px-4");
        __builder.AddAttribute(45, "b-oymxhb6z4j");
        __builder.AddContent(46, this.Body);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.CloseElement();
    }

    /// <summary>
    /// Row type for the tree view; Selected is the only property changed after construction.
    /// </summary>
    private class SidebarItem
    {
        public SidebarItem(string nodeId, string nodeText, string iconCss, bool hasChild, string parentId, string url, bool isSelected = false)
        {
            this.Selected = isSelected;
            this.NodeId = nodeId;
            this.NodeText = nodeText;
            this.IconCss = iconCss;
            this.HasChild = hasChild;
            this.ParentId = parentId;
            this.Url = url;
        }

        public bool Selected { get; set; }
        public string NodeId { get; set; }
        public string NodeText { get; set; }
        public string IconCss { get; set; }
        public bool HasChild { get; set; }
        public string ParentId { get; set; }
        public string Url { get; set; }
    }
}
