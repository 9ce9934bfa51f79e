// Does Android's part: launches the app's Application, then its main activity, as the system does,
// and prints what the app shows; the log lines print as the app writes them.
using Android.Runtime;
using MauiCSharpInteropWebView;

var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
application.OnCreate();
var activity = new MainActivity();
activity.PerformCreate();

var shell = (Shell)activity.MauiWindow.Page!;
var webView = shell.CurrentPage.FindByName<HybridWebView.HybridWebView>("myHybridWebView");
Console.WriteLine($"Page: {shell.CurrentPage.GetType().Name}");
Console.WriteLine($"Address: {webView.Uri}");
