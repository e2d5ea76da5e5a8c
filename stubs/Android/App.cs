// Stand-in for Android.App, AndroidX.Core.App and MAUI's Android-only MauiApplication and
// MauiAppCompatActivity: what the app's Android files call. Notifications and channels are
// recorded in Android.DeviceLog; the host drives the lifecycle through the Perform* methods.
using System;
using Android.Content;
using Android.Runtime;
using Microsoft.Maui.Hosting;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public bool ResizeableActivity { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Context();
    }

    public enum NotificationImportance { Default = 3 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x8000000, Mutable = 0x2000000 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    public class Notification
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) => DeviceLog.Add("channel", channel.Id + " " + channel.Name);

        public void CancelAll() => DeviceLog.Add("cancel", "all");
    }

    public class PendingIntent
    {
        /// <summary>
        /// Flags are ignored in this stub. On Android 12 and later, creating a PendingIntent
        /// without a mutable or immutable flag throws; here it never does.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public const int VisibilityPublic = 1;
        public const int DefaultSound = 1;
        public const int DefaultVibrate = 2;

        public class Builder
        {
            readonly Notification notification = new Notification();

            /// <summary>
            /// The channel ID is ignored in this stub. On Android 8 and later, a notification for a
            /// channel that was never created is not shown; here it is always recorded.
            /// </summary>
            public Builder(Context context, string channelId) { }
            /// <summary>
            /// The icon is dropped in this stub. Android refuses to post a notification without a
            /// valid small icon; here every notification is recorded.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetDefaults(int defaults) => this;
            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => Android.DeviceLog.Add("notify", id + " " + notification.Title + " | " + notification.Text);
    }
}

namespace Microsoft.Maui
{
    /// <summary>MAUI's Android application: the host constructs it, then calls PerformCreate.</summary>
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) { }

        protected abstract MauiApp CreateMauiApp();

        /// <summary>What Android's OnCreate does for MAUI: builds the app.</summary>
        public MauiApp PerformCreate() => CreateMauiApp();
    }

    /// <summary>MAUI's Android activity: the host drives its lifecycle.</summary>
    public class MauiAppCompatActivity : Context
    {
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        public void PerformStart() => OnStart();
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
    }
}
