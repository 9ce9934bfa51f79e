/*
 * Hosts a hybrid web view page. The constructor builds the URL parameters, points the web view at
 * the base address plus those parameters, and hooks the navigation events. A downward swipe shows
 * the loading indicator and reloads the page. The indicator is hidden when navigation completes or
 * when a two-second timer ends, whichever comes first.
 */
using Microsoft.Maui;
using static System.Net.Mime.MediaTypeNames;

namespace MauiCSharpInteropWebView;

public partial class Test : ContentPage
{
    private string glbURI = "https://www.webportal.example";
    private string sglbParam = "";

    public Test()
	{
		InitializeComponent();

        // This must run before ShowFirstTimeScreen, because the URI is made from glbURI plus
        // sglbParam. The return value is discarded, so only the field is used.
        CreateUrlParameters();

        ShowFirstTimeScreen();

        myHybridWebView.Navigating += OnWebViewNavigating;
        myHybridWebView.Navigated += OnWebViewNavigated;

    }

    private void OnSwiped(object sender, SwipedEventArgs e)
    {
        if (e.Direction == SwipeDirection.Down)
        {            
            loadingIndicator.IsRunning = true;
            loadingIndicator.IsVisible = true;
            myHybridWebView.Reload();

            // The timer is a fallback so the spinner stops even if Navigated never fires after the
            // reload.
            StartTimer();
        }        
    }

    private void StartTimer()
    {        
        // The delay runs on the thread pool, and UI properties may only be changed on the main
        // thread, hence BeginInvokeOnMainThread.
        Task.Run(async () =>
        {
            await Task.Delay(2000);

            MainThread.BeginInvokeOnMainThread(OnTimerElapsed);
        });
    }    

    private void OnTimerElapsed()
    {        
        loadingIndicator.IsRunning = false;
        loadingIndicator.IsVisible = false;
    }

    private void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
    {
    }

    private void OnWebViewNavigated(object sender, WebNavigatedEventArgs e)
    {
        loadingIndicator.IsRunning = false;
        loadingIndicator.IsVisible = false;
    }


    // =============================================================

    private async void ShowFirstTimeScreen()
    {

        // The two strings are joined with no separator, so a non-empty sglbParam must carry its
        // own leading "?" or "/".
        myHybridWebView.Uri = glbURI + sglbParam;
        myHybridWebView.IsVisible = true;      
    }

    // =============================================================
    private string CreateUrlParameters()
    {
        var displayInfo = DeviceDisplay.MainDisplayInfo;
        string sDeviceModel = DeviceInfo.Current.Model;
        string sDeviceManufacturer = DeviceInfo.Current.Manufacturer;
        string sDeviceName = DeviceInfo.Current.Name;
        string sDeviceVersion = DeviceInfo.Current.VersionString;
        string sDevicePlatform = DeviceInfo.Current.Platform.ToString();
        string sDeviceIdiom = DeviceInfo.Current.Idiom.ToString();
        string sDeviceType = DeviceInfo.Current.DeviceType.ToString();
        string sCurrentVersion = VersionTracking.CurrentVersion;
        string sAppVer = AppInfo.Current.VersionString + ".0";
        string sPackageName = AppInfo.Current.PackageName;

        return sglbParam;
    }


}
