// Stand-in for Firebase Cloud Messaging and the designer's resource ids: the token handed out and
// the topics subscribed are recorded in Android.DeviceLog; the host delivers a push by calling
// OnMessageReceived with a RemoteMessage, and a new token with OnNewToken.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>This device's token.</summary>
        public static string Token { get; } = Guid.NewGuid().ToString("N");

        public void SubscribeToTopic(string topic) => Android.DeviceLog.Add("topic", topic);

        /// <summary>Like the device, the token arrives later: queued on the calling thread's
        /// context, so it comes after the work under way there (on Android, OnCreate).</summary>
        public Task<object> GetToken()
        {
            var arrival = new TaskCompletionSource<object>();
            (SynchronizationContext.Current ?? new SynchronizationContext()).Post(_ =>
            {
                Android.DeviceLog.Add("token", Token);
                arrival.SetResult(Token);
            }, null);
            return arrival.Task;
        }
    }

    public class RemoteMessage
    {
        public RemoteMessage(string body) { notification = body == null ? null : new Notification { Body = body }; }

        readonly Notification notification;

        public Notification GetNotification() => notification;

        public class Notification
        {
            public string Body { get; set; }
        }
    }

    public class FirebaseMessagingService : Context
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }
}

namespace Android.Gms.Extensions
{
    /// <summary>The namespace MainApplication imports; FirebaseMessaging.GetToken is awaitable as is.</summary>
    public static class TasksExtensions { }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>Stands in for the ids the Android build generates from the app's resources.</summary>
    public class ResourceConstant
    {
        public class Raw
        {
            public const int alert = 0x7f100000;
        }

        public class Drawable
        {
            public const int NONotificationIcon = 0x7f080000;
        }
    }
}
