// Stand-in of the OneSignal push SDK (Com.OneSignal), not served by NuGet; the push service itself
// is not rebuilt. It keeps the registered handler, a player id made once, the subscription and the
// tags in memory; the phone's push command delivers an opened notification through
// NotificationOpened to the handler the app registered.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void TagsReceived(Dictionary<string, object> tags);

    public class OSNotificationPayload
    {
        public string title;
        public string body;
        public Dictionary<string, object> additionalData = new Dictionary<string, object>();
    }

    public class OSNotification
    {
        public enum DisplayType { Notification, InAppAlert, None }

        public DisplayType displayType;
        public OSNotificationPayload payload = new OSNotificationPayload();
    }

    public class OSNotificationAction
    {
        public string actionID;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotificationAction action = new OSNotificationAction();
        public OSNotification notification = new OSNotification();
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        NotificationOpened openedHandler;
        readonly Dictionary<string, object> tags = new Dictionary<string, object>();
        readonly string playerId = Guid.NewGuid().ToString();

        public bool Subscribed { get; private set; } = true;

        public Builder StartInit(string appId)
        {
            // The app id is ignored in this stub; the real SDK uses it to register the app with
            // OneSignal.
            return new Builder(this);
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            // Calls back at once with the same Guid as both player id and push token, unlike the
            // real SDK, which reports its own push token.
            callback(playerId, playerId);
        }

        public void SetSubscription(bool enable)
        {
            Subscribed = enable;
        }

        public void SendTag(string key, string value)
        {
            lock (tags) tags[key] = value;
        }

        public void SendTags(IDictionary<string, string> values)
        {
            lock (tags) foreach (var tag in values) tags[tag.Key] = tag.Value;
        }

        public void GetTags(TagsReceived callback)
        {
            Dictionary<string, object> copy;
            lock (tags) copy = tags.ToDictionary(t => t.Key, t => t.Value);
            callback(copy);
        }

        public void DeleteTag(string key)
        {
            lock (tags) tags.Remove(key);
        }

        public void DeleteTags(IList<string> keys)
        {
            lock (tags) foreach (var key in keys) tags.Remove(key);
        }

        /// <summary>
        /// The phone opens a notification: it reaches the handler the app registered.
        /// </summary>
        public void NotificationOpened(OSNotificationOpenedResult result)
        {
            openedHandler?.Invoke(result);
        }

        public class Builder
        {
            readonly OneSignal oneSignal;

            internal Builder(OneSignal oneSignal)
            {
                this.oneSignal = oneSignal;
            }

            public Builder HandleNotificationOpened(NotificationOpened handler)
            {
                oneSignal.openedHandler = handler;
                return this;
            }

            /// <summary>
            /// Empty in this stub, whereas the real EndInit starts the SDK.
            /// </summary>
            public void EndInit()
            {
            }
        }
    }
}
