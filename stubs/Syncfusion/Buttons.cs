// Stands in for Syncfusion.Blazor's buttons and its service registration, whose package the
// registry does not serve: only the members the Planner web app calls, rendered as plain HTML.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Blazor
{
    public static class SyncfusionBlazorServiceExtensions
    {
        /// <summary>
        /// The stand-in components need no services, so nothing is registered.
        /// </summary>
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services) => services;
    }
}

namespace Syncfusion.Blazor.Buttons
{
    public class SfButton : ComponentBase
    {
        [Parameter] public string Content { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public string IconCss { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", $"e-btn {this.CssClass}");
            builder.AddAttribute(3, "onclick", this.OnClick);
            if (!string.IsNullOrEmpty(this.IconCss))
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", this.IconCss);
                builder.CloseElement();
            }
            builder.AddContent(6, this.Content);
            builder.CloseElement();
        }
    }
}
