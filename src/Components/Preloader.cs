/*
 * Renders a fixed spinner icon and label inside a div of class preloader; the page tests find it
 * inside the loading overlay with the selector .loading-page .preloader.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ShareLoading
{
    /// <summary>
    /// The spinner shown in the page's loading overlay.
    /// </summary>
    public class Preloader : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "preloader");
            builder.AddMarkupContent(2, "<i class=\"fa fa-spinner fa-spin\"></i> Loading...");
            builder.CloseElement();
        }
    }
}
