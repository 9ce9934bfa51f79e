/*
 * Sets up the Android launcher activity. It paints the status and navigation bars one color and
 * initializes Firebase. It then starts an asynchronous request for the messaging token, which is
 * only logged, and on Android 13 or later asks for notification permission before running the MAUI
 * base startup.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Firebase;
using Firebase.Messaging;
using Microsoft.Maui;

namespace MauiCSharpInteropWebView;

[Activity(Label = "iN2BET", Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{

    protected override void OnCreate(Bundle savedInstanceState)
    {


        // One parsed color is reused for both system bars so they match.
        var color = Android.Graphics.Color.ParseColor("#02263d");

        Window.SetStatusBarColor(color);
        Window.SetNavigationBarColor(color);

        // Firebase must be initialized before GetFirebaseToken, because FirebaseMessaging.Instance
        // depends on the default Firebase app already existing.
        FirebaseApp.InitializeApp(this);
        GetFirebaseToken();


        // Request for notification permission if running on Android 13 or higher
        if ((int)Build.VERSION.SdkInt >= 33) // Android 13 is API level 33
        {
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Permission.Granted)
            {
                // The request uses code 0, and the user's answer arrives in
                // OnRequestPermissionsResult, which only forwards it to the base class.
                AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.PostNotifications }, 0);
            }
        }

        base.OnCreate(savedInstanceState);
    }

    private void GetFirebaseToken()
    {
        // GetToken returns a task at once and the listener runs when it completes, so OnCreate
        // does not wait for the token.
        FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(new OnCompleteListener());
    }

    /// <summary>
    /// Deriving from Java.Lang.Object lets this managed class be handed to the Java task API as a
    /// callback.
    /// </summary>
    public class OnCompleteListener : Java.Lang.Object, Android.Gms.Tasks.IOnCompleteListener
    {
        public void OnComplete(Android.Gms.Tasks.Task task)
        {
            if (task.IsSuccessful)
            {
                // On success the task result holds the token, and its text is only written to the
                // debug log under the "FCM Token" tag.
                string token = task.Result.ToString();
                Android.Util.Log.Debug("FCM Token", "Token: " + token);
            }
            else
            {
                Android.Util.Log.Warn("FCM Token", "Failed to get token.");
            }
        }
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }
}
