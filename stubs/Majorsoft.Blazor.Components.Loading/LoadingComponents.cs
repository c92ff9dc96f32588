// Stand-in for the Majorsoft.Blazor.Components.Loading package, which is not served here: a small
// replacement written from the admin page's calls, with only the members that the page uses.
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Majorsoft.Blazor.Components.Loading
{
    public enum ButtonTypes
    {
        Button,
        Submit
    }

    /// <summary>
    /// Shows LoadingContent as a full-page overlay while IsLoading is true and while OnLoading,
    /// called once when the component initializes, runs.
    /// </summary>
    public class LoadingPage : ComponentBase
    {
        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public EventCallback OnLoading { get; set; }

        [Parameter]
        public RenderFragment LoadingContent { get; set; }

        private bool _isRunning;

        protected override async Task OnInitializedAsync()
        {
            _isRunning = true;
            try
            {
                await OnLoading.InvokeAsync();
            }
            finally
            {
                _isRunning = false;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoading || _isRunning)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "loading-page");
                builder.AddAttribute(2, "style", "position:fixed;inset:0;z-index:2000;display:flex;align-items:center;justify-content:center;background:rgba(255,255,255,.85)");
                builder.AddContent(3, LoadingContent);
                builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// A button of the given Type that shows LoadingContent and is disabled while IsLoading is
    /// true or while OnClicked runs, else Content. Other attributes go on the button. A Submit
    /// button with no OnClicked just submits its form.
    /// </summary>
    public class LoadingButton : ComponentBase
    {
        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public ButtonTypes Type { get; set; }

        [Parameter]
        public EventCallback OnClicked { get; set; }

        [Parameter]
        public RenderFragment Content { get; set; }

        [Parameter]
        public RenderFragment LoadingContent { get; set; }

        [Parameter(CaptureUnmatchedValues = true)]
        public Dictionary<string, object> Attributes { get; set; }

        private bool _isRunning;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var isLoading = IsLoading || _isRunning;
            builder.OpenElement(0, "button");
            builder.AddMultipleAttributes(1, Attributes);
            builder.AddAttribute(2, "type", Type.ToString().ToLowerInvariant());
            builder.AddAttribute(3, "disabled", isLoading);
            if (OnClicked.HasDelegate)
            {
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, Click));
            }
            builder.AddContent(5, isLoading ? LoadingContent : Content);
            builder.CloseElement();
        }

        private async Task Click()
        {
            _isRunning = true;
            try
            {
                await OnClicked.InvokeAsync();
            }
            finally
            {
                _isRunning = false;
            }
        }
    }
}
