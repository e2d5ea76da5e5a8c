/*
 * Launcher activity for Android that ties app lifecycle events to notifications, background car
 * receiving and an alert sound. On start it creates the shared alert player once and keeps it. On
 * resume it clears pending notifications and starts App.client receiving cars if the client has
 * loaded. On pause it makes sure the notification channel exists. PlaySound uses the player kept
 * by OnStart, so sound only plays after a start has created it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;

namespace ElnoDor.App;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ResizeableActivity = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, Icon = "@mipmap/logoapp", RoundIcon = "@mipmap/logoapp_roundet")]
public class MainActivity : MauiAppCompatActivity
{
    /// <summary>
    /// Static, so the player outlives each activity instance and the static PlaySound can reach it
    /// without an instance.
    /// </summary>
    private static MediaPlayer? mediaPlayer;

    protected override void OnStart()
    {
        base.OnStart();

        try
        {
            // Runs on every start, but the player is created only once and kept for later starts.
            // If Create throws, there is no player yet and the next start tries again.
            if (mediaPlayer == null)
                mediaPlayer = MediaPlayer.Create(this, Resource.Raw.alert);
        }
        catch (Exception)
        {
        }
    }

    protected override void OnResume()
    {
        base.OnResume();
        CancelAllNotifications();
        // Receiving starts only when it is not already running and the client reports loaded;
        // otherwise resuming leaves it unchanged.
        if(App.client.ReceiveCarsRunning==false)
            if(App.client.loaded)
                App.client.StartReceiveCars();

        App.AddLog("MainActivity.OnResume()", "");
    }

    protected override void OnPause()
    {
        base.OnPause();
        // Runs on every pause, but the channel id "default" is fixed, so each call targets the
        // same channel.
        CreateNotificationChannel();

        App.AddLog("MainActivity.OnPause()", "");
    }

    public static void CancelAllNotifications()
    {
        try
        {
            // https://github.com/xamarin/essentials/issues/1615          
            NotificationManager notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
            notificationManager.CancelAll();
        }
        catch (Exception ex)
        {
            App.AddLog("MainActivity.CancelNotificationChannel()", ex.ToString());
        }
    }

    public static void CreateNotificationChannel()
    {
        try
        {
            // https://github.com/xamarin/essentials/issues/1615          
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                NotificationChannel channel = new("default", "FCM Notifications", NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };


                NotificationManager manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                manager.CreateNotificationChannel(channel);
            }
        }
        catch (Exception ex)
        {
            App.AddLog("MainActivity.CreateNotificationChannel()", ex.ToString());
        }
    }

    public static void PlaySound()
    {
        try
        {
            // If OnStart has not yet created the player, this throws on null; the exception is
            // swallowed and nothing plays.
            mediaPlayer.Start();
        }
        catch (Exception ex)
        {
        }
    }
}
