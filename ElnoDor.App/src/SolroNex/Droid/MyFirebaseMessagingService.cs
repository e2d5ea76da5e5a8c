/*
 * Receives push messages and new registration tokens from Firebase Cloud Messaging. Each incoming
 * message becomes a local notification that shows the body of the payload's notification part and
 * opens MainActivity when tapped; any failure is written to App's shared log. New tokens are
 * stored in a static Client field and then sent on through App.client.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App; // Import AndroidX.Core.App for NotificationCompat
using Firebase.Messaging;

namespace SolroNex.Droid
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            SendNotification(message);
        }

        void SendNotification(RemoteMessage message)
        {
            try
            {
                var intent = new Intent(this, typeof(ElnoDor.App.MainActivity));
                // SingleTop reuses MainActivity when it is already on top instead of starting a
                // second instance.
                intent.AddFlags(ActivityFlags.SingleTop);
                // Request code 100 with UpdateCurrent means every push refreshes the same
                // PendingIntent, and OneShot lets it fire only once.
                var pendingIntent = PendingIntent.GetActivity
                    (this, 100 /* Request code */, intent,
                    PendingIntentFlags.Mutable
                    | PendingIntentFlags.OneShot
                    | PendingIntentFlags.UpdateCurrent
                    );

                // GetNotification() is null for data-only messages; the exception that follows is
                // logged, and such pushes show nothing.
                var messageBody = message.GetNotification().Body;

                var notificationBuilder = new NotificationCompat.Builder(this, "default") // Use NotificationCompat.Builder
                    .SetSmallIcon(ElnoDor.App.Resource.Drawable.NONotificationIcon)
                    .SetContentTitle("FenvoNix Autosuchprogramm")
                    .SetContentText(messageBody)
                    .SetAutoCancel(true)
                    .SetContentIntent(pendingIntent)
                    .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));

                // On Lollipop and later, public visibility shows the full notification content on
                // the lock screen.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    notificationBuilder.SetVisibility(NotificationCompat.VisibilityPublic);
                }

                notificationBuilder.SetDefaults(NotificationCompat.DefaultSound | NotificationCompat.DefaultVibrate);

                var notificationManager = NotificationManagerCompat.From(this); // Use NotificationManagerCompat
                // The fixed id 100 makes each new push replace the previous notification rather
                // than adding another.
                notificationManager.Notify(100, notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                ElnoDor.App.App.AddLog("MyFirebaseMessagingService.SendNotification()", ex.ToString());
            }
        }

        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);

            try
            {
                // The token is stored statically before sending, so it is kept even when
                // App.client is not yet available and the send throws.
                SolroNex.Shared.Client.ThisDeviceTokeString = token;
                ElnoDor.App.App.client.SendDeviceTokenForNotifications(token);
            }
            catch (Exception)
            {

            }
        }
    }
}
