// Stand-in for Microsoft.Maui.Controls.MessagingCenter, which is internal in MAUI 10: Subscribe and
// Send as the app calls them. A subscriber is held weakly; a callback whose target is the
// subscriber itself does not keep it alive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Maui.Controls
{
    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public WeakReference Subscriber;
            public string Message;
            public Type SenderType;
            public WeakReference Target;   // set when the callback's target is the subscriber
            public Delegate Callback;      // set otherwise
            public MethodInfo Method;
        }

        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            var s = new Subscription { Subscriber = new WeakReference(subscriber), Message = message, SenderType = typeof(TSender), Method = callback.Method };
            if (callback.Target == subscriber) s.Target = new WeakReference(subscriber); else s.Callback = callback;
            lock (subscriptions) subscriptions.Add(s);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            List<Subscription> targets;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);
                targets = subscriptions.FindAll(s => s.Message == message && s.SenderType == typeof(TSender));
            }
            foreach (var s in targets)
            {
                if (s.Callback != null)
                    ((Action<TSender>)s.Callback)(sender);
                else if (s.Target.Target is object target)
                    ((Action<TSender>)Delegate.CreateDelegate(typeof(Action<TSender>), target, s.Method))(sender);
            }
        }
    }
}
