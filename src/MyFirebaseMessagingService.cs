/*
 * Receives Firebase Cloud Messaging events through the exported service with the messaging intent
 * filter. It logs the sender and turns every key/value pair of the data payload into a separate
 * local notification, with the key as title and the value as body. SendNotification makes sure the
 * shared channel exists on API 26 and later before it builds a high-priority notification.
 * SendNotificationC and SendNotificationB build the same kind of notification with default
 * priority. SendNotificationB skips creating the channel and wraps its work in a try block.
 */
using Android.App;
using Firebase.Messaging;
using System;
using System.Net.NetworkInformation;
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Core.Content;

using static AndroidX.Core.App.NotificationCompat;

using Android.OS;
using Android.Graphics;
using Android.Provider;

namespace MauiCSharpInteropWebView
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT"})]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            Android.Util.Log.Debug(TAG, "From: " + message.From);

            // For example, data {"Offer":"50% off","Info":"Open now"} gives two notifications, one
            // titled "Offer" with body "50% off" and one titled "Info" with body "Open now".
            foreach (var data in message.Data)
            {
                SendNotification(data.Key, data.Value);
            }

            var notification = message.GetNotification();

            // The payload is logged only when at least one data entry arrived.
            if (message.Data.Count > 0)
            {
                Android.Util.Log.Debug(TAG, "Message data payload: " + message.Data?.ToString());
            }
        }

        private void SendNotification(string title, string body)
        {
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
            // All three senders use this same channel ID, so their notifications share one
            // channel's user settings.
            var notificationChannelId = "fcm_default_channel";

            // Notification channels exist only from API 26, and on older versions the compat
            // builder ignores the channel ID.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                var channel = new NotificationChannel(notificationChannelId, "Default Channel", NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };
                // Running this on every message does not add channels, because creating a channel
                // with an ID that already exists does not make a second one.
                notificationManager?.CreateNotificationChannel(channel);
            }

           
            var builder = new Builder(this, notificationChannelId)
                .SetContentTitle(title)
                .SetContentText(body)
                .SetSmallIcon(Resource.Drawable.landingblue)
                .SetAutoCancel(true)
                .SetPriority((int)NotificationPriority.High);
                
                
            // Random().Next() gives a non-negative int, so each call usually gets a new ID and
            // notifications from one message show side by side instead of replacing each other.
            notificationManager?.Notify(new Random().Next(), builder.Build());
        }

        private void SendNotificationC(string title, string body)
        {
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
            var notificationChannelId = "fcm_default_channel";

            if ((int)Build.VERSION.SdkInt >= 26)
            {
                var channel = new NotificationChannel(notificationChannelId, "Default Channel", NotificationImportance.Default);
                notificationManager?.CreateNotificationChannel(channel);
            }


            var builder = new Builder(this, notificationChannelId)
                    .SetContentTitle(title)
                    .SetContentText(body)
                    .SetSmallIcon(Resource.Drawable.landingblue)
                    .SetAutoCancel(true)
                    .SetPriority((int)NotificationPriority.Default);

            notificationManager?.Notify(new Random().Next(), builder.Build());


        }

        private void SendNotificationB(string title, string body)
        {
            try
            {
                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                // Next(0, Int32.MaxValue) gives a value from 0 to Int32.MaxValue minus 1.
                var notificationId = new Random().Next(0, Int32.MaxValue);
                var notificationChannelId = "fcm_default_channel";
                 
                    
                    var builder = new Builder(this, notificationChannelId)
                        .SetSmallIcon(Resource.Drawable.landingblue)
                        .SetContentTitle(title)
                        .SetContentText(body)
                        .SetAutoCancel(true)
                         .SetPriority((int)NotificationPriority.Default);

                // If the system service lookup gives no NotificationManager, the method returns
                // without posting, and exceptions from building or posting are caught and not
                // rethrown.
                if (notificationManager == null) return;

                    notificationManager.Notify(notificationId, builder.Build());
               

            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
