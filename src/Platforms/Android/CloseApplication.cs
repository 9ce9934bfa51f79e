/*
 * Implements the app-closing interface on Android by asking the current application object to
 * quit.
 */
using Android.Content;
using Plugin.Maui.Biometric;

namespace MauiCSharpInteropWebView.Platforms.Android
{
    public class CloseApplication : ICloseApplication
    {
        public void closeApplication()
        {
            App.Current.Quit();
        }
    }
}
