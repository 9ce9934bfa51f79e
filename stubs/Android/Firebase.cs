// Stand-in for the Firebase, Firebase.Messaging and Google Play services Tasks bindings: the default app
// of this process, the FCM token issued to this install (it needs the network), and the messages that
// the host delivers to the messaging service.
namespace Android.Gms.Tasks
{
    public interface IOnCompleteListener
    {
        void OnComplete(Task task);
    }

    /// <summary>A finished task: successful when it has a result.</summary>
    public sealed class Task(Java.Lang.Object? result) : Java.Lang.Object
    {
        public bool IsSuccessful => result != null;
        public Java.Lang.Object? Result => result;

        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            listener.OnComplete(this);
            return this;
        }
    }
}

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Android.Content.Context context) =>
            Android.Phone.Current.FirebaseApp ??= new FirebaseApp();
    }
}

namespace Firebase.Messaging
{
    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance => Android.Phone.Current.FirebaseApp != null
            ? new FirebaseMessaging()
            : throw new InvalidOperationException("Default FirebaseApp is not initialized in this process.");

        public Android.Gms.Tasks.Task GetToken()
        {
            var phone = Android.Phone.Current;
            if (phone.NetworkAccess != NetworkAccess.Internet) return new(null);
            return new(new Java.Lang.String(phone.FcmToken ??= Guid.NewGuid().ToString("N")));
        }
    }

    public class RemoteMessage(string from, IDictionary<string, string> data) : Java.Lang.Object
    {
        public string From => from;
        public IDictionary<string, string> Data { get; } = new DataMap(data);

        /// <summary>The notification part; the host's messages carry data only.</summary>
        public Notification? GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
        }

        /// <summary>Prints as Java's map does.</summary>
        sealed class DataMap(IDictionary<string, string> data) : Dictionary<string, string>(data)
        {
            public override string ToString() => "{" + string.Join(", ", this.Select(e => $"{e.Key}={e.Value}")) + "}";
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}
