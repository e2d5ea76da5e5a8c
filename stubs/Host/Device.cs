// Stand-ins for what Android gives MAUI Essentials: preferences kept in a file in the app's data
// folder, secure storage (the Android Keystore's part) in a file of its own there, the file
// system, device and app info, and the device's browser, dialler, vibration and display, which
// report what the app asked of them.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace ElnoDor.Host;

public class Device : IPreferences, ISecureStorage, IFileSystem, IDeviceInfo, IAppInfo, IBrowser,
    IPhoneDialer, IVibration, IDeviceDisplay, Microsoft.Maui.Controls.Internals.IFontNamedSizeService
{
    readonly string folder, prefsFile, secureFile;
    readonly Dictionary<string, string> prefs, secure;
    readonly Action<string> report;

    public Device(string folder, Action<string> report)
    {
        this.folder = folder;
        this.report = report;
        Directory.CreateDirectory(CacheDirectory);
        prefsFile = Path.Combine(folder, "preferences.json");
        prefs = Read(prefsFile);
        secureFile = Path.Combine(folder, "securestorage.json");
        secure = Read(secureFile);
    }

    static Dictionary<string, string> Read(string file) => File.Exists(file)
        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
        : new();

    /// <summary>Installs this device as the Essentials services (their setters are internal).</summary>
    public void Install()
    {
        Set(typeof(Preferences), "SetDefault");
        Set(typeof(SecureStorage), "SetDefault");
        Set(typeof(FileSystem), "SetCurrent");
        Set(typeof(DeviceInfo), "SetCurrent");
        Set(typeof(AppInfo), "SetCurrent");
        Set(typeof(Browser), "SetDefault");
        Set(typeof(PhoneDialer), "SetDefault");
        Set(typeof(Vibration), "SetDefault");
        Set(typeof(DeviceDisplay), "SetCurrent");
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(this);
    }

    /// <summary>Android's named font sizes (sp).</summary>
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
        NamedSize.Title => 24, NamedSize.Header => 96, NamedSize.Body or NamedSize.Subtitle => 16, _ => 14,
    };

    void Set(Type type, string setter) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(null, new object[] { this });

    // Preferences
    string Key(string key, string shared) => shared == null ? key : shared + "/" + key;

    public bool ContainsKey(string key, string sharedName) { lock (prefs) return prefs.ContainsKey(Key(key, sharedName)); }

    public void Remove(string key, string sharedName)
    {
        lock (prefs) { prefs.Remove(Key(key, sharedName)); Save(); }
    }

    public void Clear(string sharedName)
    {
        lock (prefs) { prefs.Clear(); Save(); }
    }

    public void Set<T>(string key, T value, string sharedName)
    {
        lock (prefs)
        {
            prefs[Key(key, sharedName)] = value is DateTime d ? d.ToBinary().ToString() : Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName)
    {
        lock (prefs)
        {
            if (!prefs.TryGetValue(Key(key, sharedName), out var text) || text == null) return defaultValue;
            if (typeof(T) == typeof(DateTime)) return (T)(object)DateTime.FromBinary(long.Parse(text));
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    void Save() => Save(prefsFile, prefs);

    static void Save(string file, Dictionary<string, string> values) => File.WriteAllText(file, JsonSerializer.Serialize(values));

    // SecureStorage
    public Task<string> GetAsync(string key)
    {
        lock (secure) return Task.FromResult(secure.GetValueOrDefault(key));
    }

    public Task SetAsync(string key, string value)
    {
        lock (secure) { secure[key] = value; Save(secureFile, secure); }
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (secure) { bool removed = secure.Remove(key); Save(secureFile, secure); return removed; }
    }

    public void RemoveAll()
    {
        lock (secure) { secure.Clear(); Save(secureFile, secure); }
    }

    // FileSystem
    public string CacheDirectory => Path.Combine(folder, "cache");
    public string AppDataDirectory => folder;
    public Task<Stream> OpenAppPackageFileAsync(string filename) =>
        Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) =>
        Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));

    // DeviceInfo and AppInfo
    public string Model => "Console";
    public string Manufacturer => "ElnoDor.Host";
    public string Name => "ElnoDor";
    string IDeviceInfo.VersionString => "14";
    Version IDeviceInfo.Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;
    public string PackageName => "com.elnodor.app";
    string IAppInfo.Name => "ElnoDor";
    string IAppInfo.VersionString => "1.0";
    Version IAppInfo.Version => new(1, 0);
    public string BuildString => "1";
    public void ShowSettingsUI() => report("settings");
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    // Browser, dialler, vibration
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        report("browser: " + uri);
        return Task.FromResult(true);
    }

    public bool IsSupported => true;
    public void Open(string number) => report("dial: " + number);
    public void Vibrate() => report("vibrate");
    public void Vibrate(TimeSpan duration) => report("vibrate " + duration.TotalMilliseconds + " ms");
    public void Cancel() { }

    // Display: a 1080 x 2340 phone at density 2.75
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}
