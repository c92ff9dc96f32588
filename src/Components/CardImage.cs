/*
 * Renders one img element whose class, src and alt come straight from the parameters, with no
 * other markup or state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ShareComponent.Shared
{
    /// <summary>
    /// A card's picture. It is lazily loaded unless NoLazyLoad is set.
    /// </summary>
    public class CardImage : ComponentBase
    {
        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Src { get; set; }

        [Parameter]
        public string Alt { get; set; }

        [Parameter]
        public bool NoLazyLoad { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "img");
            builder.AddAttribute(1, "class", Class);
            builder.AddAttribute(2, "src", Src);
            builder.AddAttribute(3, "alt", Alt);
            // NoLazyLoad is false by default, so the tag gets loading="lazy" and the browser may
            // delay fetching the picture until it nears the viewport; set it for a picture that
            // must show at once.
            if (!NoLazyLoad)
            {
                builder.AddAttribute(4, "loading", "lazy");
            }
            builder.CloseElement();
        }
    }
}
