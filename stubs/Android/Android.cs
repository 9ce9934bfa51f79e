// Stand-in for Mono.Android, the Android and Java bindings: the members the app calls, acting on the
// stand-in phone (Android.Phone.Current) instead of a device.
namespace Java.Lang
{
    public class Object
    {
    }

    public class String(string value) : Object
    {
        public override string ToString() => value;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.Current.ApiLevel;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Warn(string tag, string msg) => Write("W", tag, msg);

        static int Write(string priority, string tag, string msg)
        {
            var line = $"{priority}/{tag}: {msg}";
            Phone.Current.Log.Add(line);
            Console.WriteLine(line);
            return line.Length;
        }
    }
}

namespace Android.Provider
{
    /// <summary>Named by the app's usings only.</summary>
    public static class Settings
    {
    }
}

namespace Android.Graphics
{
    public readonly struct Color(int argb)
    {
        public int ToArgb() => argb;

        /// <summary>Parses #RRGGBB (opaque) or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only the hex forms are read, and the first character is not checked; Android's
            // parseColor also accepts names such as red and throws IllegalArgumentException on
            // input it cannot parse.
            var value = Convert.ToUInt32(colorString[1..], 16);
            return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
        }
    }
}

namespace Android.Views
{
    public sealed class Window : Java.Lang.Object
    {
        public Graphics.Color StatusBarColor { get; private set; }
        public Graphics.Color NavigationBarColor { get; private set; }

        public void SetStatusBarColor(Graphics.Color color) => StatusBarColor = color;

        public void SetNavigationBarColor(Graphics.Color color) => NavigationBarColor = color;
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        /// <summary>
        /// Any name other than the notification service gives null here, where Android returns the
        /// matching system service.
        /// </summary>
        public Java.Lang.Object? GetSystemService(string name) =>
            name == NotificationService ? Phone.Current.Notifications : null;

        public PM.Permission CheckSelfPermission(string permission) =>
            Phone.Current.Granted.Contains(permission) ? PM.Permission.Granted : PM.Permission.Denied;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Label { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions => actions;
    }

    public class Application : Content.Context
    {
        public virtual void OnCreate()
        {
        }
    }

    public class Service : Content.Context
    {
    }

    public class Activity : Content.Context
    {
        public Views.Window Window { get; } = new();
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Only the flag is set here; Android goes on to pause, stop and destroy the activity.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>The system's call that creates the activity.</summary>
        public void PerformCreate(OS.Bundle? savedInstanceState = null) => OnCreate(savedInstanceState!);

        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults)
        {
        }
    }

    public enum NotificationImportance { Default = 3 }

    public enum NotificationPriority { Default = 0, High = 1 }

    public sealed class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object
    {
        public string Id => id;
        public string Name => name;
        public NotificationImportance Importance => importance;
        public string? Description { get; set; }
    }

    public sealed class Notification : Java.Lang.Object
    {
        public string ChannelId { get; init; } = "";
        public string? Title { get; set; }
        public string? Text { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public int Priority { get; set; }
    }

    public sealed class NotificationManager : Java.Lang.Object
    {
        /// <summary>The channels by id, and the notifications shown by id (a later one with the same id replaces it).</summary>
        public Dictionary<string, NotificationChannel> Channels { get; } = [];
        public Dictionary<int, Notification> Shown { get; } = [];

        /// <summary>
        /// An id that already exists leaves its channel unchanged here, whereas Android updates the
        /// channel's name and description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) => Channels.TryAdd(channel.Id, channel);

        /// <summary>
        /// The notification is kept even without its channel; from API 26 Android doesn't show a
        /// notification whose channel was never created.
        /// </summary>
        public void Notify(int id, Notification notification) => Shown[id] = notification;
    }
}
