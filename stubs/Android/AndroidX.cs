// Stand-in for the AndroidX.Core binding: permission checks and requests, and the notification builder,
// on the stand-in phone.
using Android.App;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission) =>
            context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    /// <summary>
    /// RequestPermissions here only records the request and never calls the activity's
    /// OnRequestPermissionsResult, which Android calls once the user answers.
    /// </summary>
    public static class ActivityCompat
    {
        /// <summary>The system asks the user; the phone keeps the request.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            Android.Phone.Current.PermissionRequests.Add((permissions, requestCode));
    }

    public class NotificationCompat
    {
        public class Builder(Android.Content.Context context, string channelId)
        {
            readonly Notification notification = new() { ChannelId = channelId };

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }

            public Builder SetContentText(string text) { notification.Text = text; return this; }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }

            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }

            public Builder SetPriority(int priority) { notification.Priority = priority; return this; }

            public Notification Build() => notification;
        }
    }
}
