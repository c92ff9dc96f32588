using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace InterfaceService.Services
{
    /// <summary>
    /// Writes to the browser's clipboard through navigator.clipboard.writeText.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        private readonly IJSRuntime _jsRuntime;

        public ClipboardService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task WriteTextAsync(string text)
        {
            await _jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
        }
    }

    public class ImageService : IImageService
    {
        /// <summary>
        /// A data: URL of the uploaded bytes, for the preview.
        /// </summary>
        public string DecodeFile(byte[] byteArray, string contentType, string url)
        {
            return "data:" + contentType + ";base64," + Convert.ToBase64String(byteArray);
        }
    }

    public class UploadService : IUploadService
    {
    }
}
