// Stands in for Syncfusion.Blazor's data form, whose package the registry does not serve: only
// the members the Planner web app calls. The form is Blazor's own EditForm, so validation is the
// framework's: only a valid form reaches OnSubmit.
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.DataForm;

public enum FormButtonsAlignment { Left, Center, Right, Stretch }

public class SfDataForm : ComponentBase
{
    [Parameter] public string ID { get; set; }
    [Parameter] public object Model { get; set; }
    [Parameter] public FormButtonsAlignment ButtonsAlignment { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public EventCallback<EditContext> OnSubmit { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private EditContext editContext;

    protected override void OnParametersSet()
    {
        if (this.editContext?.Model != this.Model)
            this.editContext = new EditContext(this.Model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "id", this.ID);
        builder.AddComponentParameter(2, "class", "e-data-form");
        builder.AddComponentParameter(3, "style", $"width: {this.Width}");
        builder.AddComponentParameter(4, "EditContext", this.editContext);
        builder.AddComponentParameter(5, "OnValidSubmit", this.OnSubmit);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
        {
            formBuilder.AddContent(7, this.ChildContent);
            formBuilder.OpenElement(8, "div");
            formBuilder.AddAttribute(9, "class", "e-footer-content");
            formBuilder.AddAttribute(10, "style", this.ButtonsAlignment == FormButtonsAlignment.Stretch ? "display: grid" : $"text-align: {this.ButtonsAlignment.ToString().ToLower()}");
            formBuilder.AddMarkupContent(11, "<button type=\"submit\" class=\"e-btn e-primary\">Submit</button>");
            formBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}

/// <summary>
/// Holds the validator component (e.g. DataAnnotationsValidator) inside the form.
/// </summary>
public class FormValidator : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, this.ChildContent);
}

public class FormItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, this.ChildContent);
}

/// <summary>
/// A label and an input for one property of the form's model, a date input for dates; a change
/// writes the value back and notifies the form, and the field's validation messages show below.
/// </summary>
public class FormItem : ComponentBase, IDisposable
{
    [CascadingParameter] private EditContext EditContext { get; set; }

    [Parameter] public string Field { get; set; }
    [Parameter] public string ID { get; set; }

    private PropertyInfo property;
    private EditContext subscribed;

    private bool IsDate => (Nullable.GetUnderlyingType(this.property.PropertyType) ?? this.property.PropertyType) == typeof(DateTime);

    protected override void OnParametersSet()
    {
        this.property = this.EditContext.Model.GetType().GetProperty(this.Field);
        if (this.subscribed != this.EditContext)
        {
            this.Dispose();
            this.subscribed = this.EditContext;
            this.subscribed.OnValidationStateChanged += this.ValidationStateChanged;
        }
    }

    private void ValidationStateChanged(object sender, ValidationStateChangedEventArgs args) => this.StateHasChanged();

    private void Change(ChangeEventArgs args)
    {
        var text = args.Value?.ToString();
        var type = Nullable.GetUnderlyingType(this.property.PropertyType) ?? this.property.PropertyType;
        this.property.SetValue(this.EditContext.Model, string.IsNullOrEmpty(text) && type != typeof(string)
            ? null
            : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
        this.EditContext.NotifyFieldChanged(this.EditContext.Field(this.Field));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var value = this.property.GetValue(this.EditContext.Model);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-form-item");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "for", this.ID);
        builder.AddContent(4, this.property.GetCustomAttribute<DisplayAttribute>()?.Name ?? this.Field);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "id", this.ID);
        builder.AddAttribute(7, "name", this.Field);
        builder.AddAttribute(8, "type", this.IsDate ? "date" : "text");
        builder.AddAttribute(9, "value", this.IsDate ? (value as DateTime?)?.ToString("yyyy-MM-dd") : value?.ToString());
        builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, this.Change));
        builder.CloseElement();
        foreach (var message in this.EditContext.GetValidationMessages(this.EditContext.Field(this.Field)))
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "validation-message");
            builder.AddContent(13, message);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    public void Dispose()
    {
        if (this.subscribed != null)
            this.subscribed.OnValidationStateChanged -= this.ValidationStateChanged;
    }
}
