/*
 * Builds the whole HTML page by hand: a document head in Vietnamese ("vi") that loads the Radzen
 * theme, then a body holding the card-management component and the scripts it needs to run.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ManageCard
{
    /// <summary>
    /// The HTML document around the page, which runs in interactive server mode.
    /// </summary>
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
            builder.OpenElement(1, "html");
            builder.AddAttribute(2, "lang", "vi");
            builder.AddMarkupContent(3, "<head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\"><base href=\"/\"><title>Card Setting</title><link rel=\"stylesheet\" href=\"_content/Radzen.Blazor/css/default.css\"></head>");
            builder.OpenElement(4, "body");
            builder.OpenComponent<ManageCard>(5);
            // Prerendering is off, so ManageCard renders only once the interactive server
            // connection is up, and its initialization runs a single time instead of on a server
            // pass and again when interactive.
            builder.AddComponentRenderMode(new InteractiveServerRenderMode(prerender: false));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "<script src=\"_framework/blazor.web.js\"></script><script src=\"_content/Radzen.Blazor/Radzen.Blazor.js\"></script><script src=\"site.js\"></script>");
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
