/*
 * Builds the MAUI app with App as root, registers the ZXing barcode reader, and adds two Open Sans
 * fonts under short aliases.
 */
using Microsoft.Extensions.Logging;
using ZXing.Net.Maui.Controls;

namespace ElnoDor.App;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseBarcodeReader()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });
        return builder.Build();
    }
}
