// Stand-in for the Android device: the log of what the app asked of it (a sound played, a
// notification posted or cancelled, a channel made, a topic subscribed, the token handed out),
// for the host console to print.
using System;
using System.Collections.Generic;

namespace Android
{
    public static class DeviceLog
    {
        /// <summary>Each request as "kind: detail", e.g. "sound: 2131755008", "notify: 100 Title | Text".</summary>
        public static event Action<string> Recorded;

        public static void Add(string kind, string detail) => Recorded?.Invoke(kind + ": " + detail);
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Error(string tag, string msg) { DeviceLog.Add("log", tag + " " + msg); return 0; }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        public Uri(string text) { Text = text; }
        public string Text { get; }
        public override string ToString() => Text;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { SingleTop = 0x20000000 }

    public class Context
    {
        public const string NotificationService = "notification";

        public string PackageName { get; } = "com.elnodor.app";

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public virtual object GetSystemService(string name) =>
            name == NotificationService ? new App.NotificationManager() : null;
    }

    public class Intent
    {
        public Intent(Context context, Type type) { }
        public Intent AddFlags(ActivityFlags flags) => this;
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleTask = 2 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }

    public class PackageInfo
    {
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        /// <summary>The installed app's version code is 1.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionCode = 1 };
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public class MediaPlayer
    {
        int resource;

        public static MediaPlayer Create(Content.Context context, int resid) => new MediaPlayer { resource = resid };

        public void Start() => DeviceLog.Add("sound", resource.ToString());
    }

    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) => new Net.Uri("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");
    }
}
