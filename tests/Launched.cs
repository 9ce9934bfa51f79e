using System.Reflection;
using Android.Runtime;
using CommunityToolkit.Mvvm.Messaging;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MauiCSharpInteropWebView.Tests;

static class Launched
{
    /// <summary>
    /// Starts the app as a new process on a new phone, which the caller sets up before the activity starts.
    /// </summary>
    public static MainActivity Start(Action<Phone>? setUp = null)
    {
        Phone.Current = new Phone();
        WeakReferenceMessenger.Default.Reset();
        typeof(WebPage).GetField("iCanExit", BindingFlags.Static | BindingFlags.NonPublic)!.SetValue(null, 0);
        new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
        setUp?.Invoke(Phone.Current);
        var activity = new MainActivity();
        activity.PerformCreate();
        return activity;
    }

    /// <summary>Waits, five seconds at most, for work that the app finishes off the calling thread.</summary>
    public static async Task Until(Func<bool> done)
    {
        for (var waited = 0; !done() && waited < 5000; waited += 10) await Task.Delay(10);
    }

    public static WebPage Page(this MainActivity activity) => (WebPage)((Shell)activity.MauiWindow.Page!).CurrentPage;

    public static HybridWebView.HybridWebView WebView(this Page page) => page.FindByName<HybridWebView.HybridWebView>("myHybridWebView");
}
