using System;
using Microsoft.Phone.Notification;

namespace WindowsPhone.Recipes.Push.Client
{
    /// <summary>
    /// Carries the notification channel to handlers; only code in the same assembly can create it.
    /// </summary>
    public class PushContextEventArgs : EventArgs
    {
        /// <summary>
        /// Get the notification channel of the context
        /// </summary>
        public HttpNotificationChannel NotificationChannel { get; private set; }

        /// <summary>
        /// The event args constructor.
        /// </summary>
        /// <param name="channel">The notification channel</param>
        internal PushContextEventArgs(HttpNotificationChannel channel)
        {
            NotificationChannel = channel;
        }
    }
}
