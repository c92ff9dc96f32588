using System.IO;
using InterfaceService.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

var builder = WebApplication.CreateBuilder(args);
// Serves the packages' static files (Radzen's theme and script) when run from the build output.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddRadzenComponents();
Program.AddCardServices(builder.Services, Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["CardDataFile"]));

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<ManageCard.App>().AddInteractiveServerRenderMode();

app.Run();

public partial class Program
{
    /// <summary>
    /// Every service the card page injects, over the JSON data file at dataFile.
    /// </summary>
    public static void AddCardServices(IServiceCollection services, string dataFile)
    {
        var cardService = new CardService(dataFile);
        services.AddSingleton<ICardService>(cardService);
        services.AddSingleton<ICardSuggestionService>(cardService);
        services.AddSingleton<IImageService, ImageService>();
        services.AddSingleton<IUploadService, UploadService>();
        services.AddScoped<IClipboardService, ClipboardService>();
    }
}
