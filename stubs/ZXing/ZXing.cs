// Stand-in for ZXing.Net.Maui (assembly ZXing.Net.MAUI.Controls): the members the app uses. The
// camera is a device: the host hands the view what it saw with Detect(text), which raises
// BarcodesDetected.
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui
{
    [Flags]
    public enum BarcodeFormats { All = ~0 }

    public class BarcodeReaderOptions
    {
        public BarcodeFormats Formats { get; set; }
        public bool AutoRotate { get; set; }
        public bool Multiple { get; set; }
    }

    public class BarcodeResult
    {
        public string Value { get; set; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) { Results = results; }
        public BarcodeResult[] Results { get; }
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        public ZXing.Net.Maui.BarcodeReaderOptions Options { get; set; }

        public event EventHandler<ZXing.Net.Maui.BarcodeDetectionEventArgs> BarcodesDetected;

        /// <summary>The camera saw these codes (called by the host).</summary>
        public void Detect(params string[] values) =>
            BarcodesDetected?.Invoke(this, new ZXing.Net.Maui.BarcodeDetectionEventArgs(
                values.Select(v => new ZXing.Net.Maui.BarcodeResult { Value = v }).ToArray()));
    }

    public static class AppHostBuilderExtensions
    {
        /// <summary>No camera handler to register here: the view is driven by the host.</summary>
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}
