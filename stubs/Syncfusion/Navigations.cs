// Stands in for Syncfusion.Blazor's navigation components, whose package the registry does not
// serve: only the members the Planner web app calls, rendered as plain HTML.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public enum AppBarColor { Light, Dark, Primary, Inherit }

public class SfAppBar : ComponentBase
{
    [Parameter] public AppBarColor ColorMode { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", $"e-appbar e-{this.ColorMode.ToString().ToLower()}");
        builder.AddContent(2, this.ChildContent);
        builder.CloseElement();
    }
}

public class AppBarSpacer : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddMarkupContent(0, "<div class=\"e-appbar-spacer\"></div>");
}

/// <summary>
/// Shown only while IsOpen; Target, MediaQuery and Animate are kept for the caller and change
/// nothing here.
/// </summary>
public class SfSidebar : ComponentBase
{
    [Parameter] public string Target { get; set; }
    [Parameter] public bool IsOpen { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public string MediaQuery { get; set; }
    [Parameter] public bool Animate { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!this.IsOpen)
            return;

        builder.OpenElement(0, "aside");
        builder.AddAttribute(1, "class", "e-sidebar e-open");
        builder.AddAttribute(2, "style", $"width: {this.Width}");
        builder.AddContent(3, this.ChildContent);
        builder.CloseElement();
    }
}

/// <summary>
/// Lists the items of its TreeViewFieldsSettings, children under their parent, each a link to its
/// NavigateUrl. A click selects the item and raises SelectedNodesChanged with its id.
/// </summary>
public class SfTreeView<TValue> : ComponentBase
{
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool FullRowNavigable { get; set; }
    [Parameter] public string[] SelectedNodes { get; set; }
    [Parameter] public EventCallback<string[]> SelectedNodesChanged { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private TreeViewFieldsSettings<TValue> fields;

    /// <summary>
    /// Renders again only when the settings first arrive: later renders of the tree hand the
    /// settings their parameters again, and rendering each time would never end.
    /// </summary>
    internal void SetFields(TreeViewFieldsSettings<TValue> settings)
    {
        if (this.fields == settings)
            return;

        this.fields = settings;
        this.StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<SfTreeView<TValue>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", this.ChildContent);
        builder.CloseComponent();

        if (this.fields?.DataSource != null)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", $"e-treeview {this.CssClass}");
            this.BuildItems(builder, null);
            builder.CloseElement();
        }
    }

    private void BuildItems(RenderTreeBuilder builder, string parentId)
    {
        builder.OpenElement(10, "ul");
        builder.AddAttribute(11, "class", "e-list-parent");
        foreach (var item in this.fields.DataSource.Where(x => this.fields.Read(x, this.fields.ParentID) == parentId))
        {
            var id = this.fields.Read(item, this.fields.Id);
            builder.OpenElement(12, "li");
            builder.SetKey(id);
            builder.AddAttribute(13, "class", this.SelectedNodes?.Contains(id) == true ? "e-list-item e-active" : "e-list-item");
            builder.OpenElement(14, "a");
            builder.AddAttribute(15, "href", this.fields.Read(item, this.fields.NavigateUrl));
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create(this, () => this.SelectedNodesChanged.InvokeAsync([id])));
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", this.fields.Read(item, this.fields.IconCss));
            builder.CloseElement();
            builder.AddContent(19, this.fields.Read(item, this.fields.Text));
            builder.CloseElement();
            if (this.fields.Read(item, this.fields.HasChildren) == bool.TrueString)
                this.BuildItems(builder, id);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>
/// Names the item properties the tree reads; it renders nothing and hands itself to its tree.
/// </summary>
public class TreeViewFieldsSettings<TValue> : ComponentBase
{
    [CascadingParameter] private SfTreeView<TValue> TreeView { get; set; }

    [Parameter] public string Id { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string IconCss { get; set; }
    [Parameter] public IEnumerable<TValue> DataSource { get; set; }
    [Parameter] public string HasChildren { get; set; }
    [Parameter] public string ParentID { get; set; }
    [Parameter] public string NavigateUrl { get; set; }

    protected override void OnParametersSet() => this.TreeView?.SetFields(this);

    /// <summary>
    /// The named property's value as text, null where the name or the value is missing.
    /// </summary>
    internal string Read(TValue item, string property)
        => property == null ? null : typeof(TValue).GetProperty(property)?.GetValue(item)?.ToString();
}
