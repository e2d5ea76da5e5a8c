// What Android does for ElnoDor: it creates MainApplication (whose CreateMauiApp builds the app)
// and MainActivity, opens the window and drives their lifecycle; the camera hands the scanner
// its text and Firebase delivers pushes.
using System.Reflection;
using ElnoDor.App;
using SolroNex.Droid;
using ZXing.Net.Maui.Controls;

namespace ElnoDor.Host;

public class Phone : IDisposable
{
    public AppHost Host { get; }
    public Screen Screen { get; }
    MainActivity activity;
    bool paused;

    Phone(AppHost host) { Host = host; Screen = new Screen(host); }

    /// <summary>Points the app at the server (host:port) and starts it with its data in the folder,
    /// the device set to the language (de, en).</summary>
    public static Phone Start(string server, string dataFolder, string language = "de")
    {
        var culture = System.Globalization.CultureInfo.GetCultureInfo(language);
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
        System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;
        AppHost.Ui.Invoke(() => System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.CurrentCulture = culture);
        Environment.SetEnvironmentVariable("ELNODOR_SERVER", server);
        Environment.SetEnvironmentVariable("ELNODOR_ANALYSE_URL", $"http://{server}/FenvoNixClientService.asmx");
        var phone = new Phone(new AppHost(dataFolder));
        NewProcess();
        Android.DeviceLog.Recorded += phone.Host.Report;
        phone.Host.Open(() => new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer).PerformCreate());
        AppHost.Ui.Invoke(() =>
        {
            phone.activity = new MainActivity();
            phone.activity.PerformStart();
            phone.activity.PerformResume();
        });
        phone.Host.Lifecycle("activated");
        return phone;
    }

    /// <summary>A new start is a new process on Android: no message subscriptions are left, no
    /// string table is loaded and the dealer PC's data file lies in the new app data folder.</summary>
    static void NewProcess()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(SolroNex.Shared.MobileDealerClient).GetField("connectDataFile", flags)
            .SetValue(null, Path.Combine(Microsoft.Maui.Storage.FileSystem.Current.AppDataDirectory, "MobileDealerClient.txt"));
        var subscriptions = typeof(MessagingCenter).GetField("subscriptions", flags).GetValue(null);
        lock (subscriptions) ((System.Collections.IList)subscriptions).Clear();
        SolroNex.Shared.Language.Strings.RawItems.Clear();
        SolroNex.Shared.Language.Strings.RawItemsDE.Clear();
    }

    /// <summary>The app leaves the screen: the activity pauses and stops.</summary>
    public void Pause()
    {
        if (paused) return;
        paused = true;
        AppHost.Ui.Invoke(() => activity.PerformPause());
        Host.Lifecycle("deactivated");
        Host.Lifecycle("stopped");
    }

    /// <summary>The app comes back: the activity restarts and resumes.</summary>
    public void Resume()
    {
        if (!paused) return;
        paused = false;
        Host.Lifecycle("resumed");
        AppHost.Ui.Invoke(() => { activity.PerformStart(); activity.PerformResume(); });
        Host.Lifecycle("activated");
    }

    /// <summary>The camera sees a code: the scanner view on the current page reports it.</summary>
    public string Scan(string text)
    {
        var view = AppHost.Ui.Invoke(() => Screen.All(Host.CurrentPage).OfType<CameraBarcodeReaderView>().FirstOrDefault());
        if (view == null) return "no camera on this page";
        Task.Run(() => view.Detect(text)).Wait();
        return null;
    }

    /// <summary>Firebase gives a new token, or delivers a message.</summary>
    public void Push(string token, string message)
    {
        var service = new MyFirebaseMessagingService();
        if (token != null) service.OnNewToken(token);
        else service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(message));
    }

    /// <summary>One console command: the phone's own (pause, resume, scan, push), else the
    /// screen's. Returns null when done, else what to print.</summary>
    public string Command(string line)
    {
        var w = line.Trim().Split(' ', 3);
        switch (w[0])
        {
            case "pause": Pause(); return null;
            case "resume": Resume(); return null;
            case "scan": return Scan(line.Trim().Substring(4).Trim());
            case "push" when w.Length > 2 && w[1] == "token": Push(w[2], null); return null;
            case "push": Push(null, line.Trim().Substring(4).Trim()); return null;
        }
        return Screen.Run(line);
    }

    public void Dispose() => Quit();

    public void Quit()
    {
        Pause();
        Host.Lifecycle("destroying");
        Android.DeviceLog.Recorded -= Host.Report;
        ElnoDor.App.App.dealer?.Dispose();
        ElnoDor.App.App.client?.Dispose();
    }
}
