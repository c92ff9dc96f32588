/*
 * Two fixed parts of the admin layout. Each renders one element of static markup and takes no
 * parameters and holds no state: a dark top bar whose brand links to the site root, and a side
 * column whose single entry also leads to the root.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ShareManage
{
    /// <summary>
    /// The admin header above every manage page.
    /// </summary>
    public class ManageHeader : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            builder.AddAttribute(1, "class", "navbar bg-dark text-light px-4 py-2");
            builder.AddMarkupContent(2, "<a class=\"navbar-brand text-light\" href=\"/\">Card Admin</a>");
            builder.CloseElement();
        }
    }

    /// <summary>
    /// The navigation column beside a manage page's col-lg-10 section.
    /// </summary>
    public class SideNav : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "aside");
            // The column width is fixed here, so the page's section must take the rest of the row.
            builder.AddAttribute(1, "class", "col-lg-2 pt-4");
            builder.AddMarkupContent(2, "<nav><ul class=\"list-unstyled px-3\"><li><a href=\"/\">Card Setting</a></li></ul></nav>");
            builder.CloseElement();
        }
    }
}
