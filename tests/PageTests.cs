/*
 * Tests of page behaviour outside the message bridge. They cover network changes and messenger
 * barcodes turned into scripts and alerts, the Test page's swipe-to-reload spinner, MainPageVM's
 * refresh command, and the Utils helpers. Skip(1) drops the single script the page evaluates at
 * launch.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace MauiCSharpInteropWebView.Tests;

public class PageTests
{
    [Fact]
    public void NetworkChangesReachThePage()
    {
        var web = Launched.Start().Page().WebView();

        Phone.Current.NetworkAccess = NetworkAccess.None;
        Phone.Current.NetworkAccess = NetworkAccess.Internet;

        // Each change yields one setConnectionStatus script: None gives offline and Internet gives
        // online.
        Assert.Equal(["WebApp.setConnectionStatus('offline')", "WebApp.setConnectionStatus('online')"], web.Scripts.Skip(1));
    }

    [Fact]
    public void BarcodeIsEvaluatedThenShown()
    {
        var web = Launched.Start().Page().WebView();

        WeakReferenceMessenger.Default.Send(new MyMessage("WebApp.scanned('385123')"));
        WeakReferenceMessenger.Default.Send(new MyMessage(""));

        // An empty message evaluates nothing and shows a "No barcode scanned!" alert instead.
        Assert.Equal(["WebApp.scanned('385123')"], web.Scripts.Skip(1));
        Assert.Equal([("Barcode received", "arg=WebApp.scanned('385123')", "OK"), ("Scanner", "No barcode scanned!", "OK")],
            Phone.Current.Alerts.Select(alert => (alert.Title, alert.Message, alert.Cancel)));
    }

    /// <summary>
    /// Launches the app, then builds a Test page directly and records every IsVisible change of its
    /// spinner. Responding decides whether the fake view reports navigation after the reload.
    /// </summary>
    static (HybridWebView.HybridWebView Web, ActivityIndicator Spinner, List<bool> Shown) SwipeDownOnTestPage(bool responding)
    {
        Launched.Start();
        var page = new Test();
        var web = page.WebView();
        var spinner = page.FindByName<ActivityIndicator>("loadingIndicator");
        // The Test page uses its own fixed URI, not the launch URL.
        Assert.Equal("https://www.webportal.example", web.Uri);
        var shown = new List<bool>();
        spinner.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(spinner.IsVisible)) shown.Add(spinner.IsVisible); };
        web.Responding = responding;

        ((SwipeGestureRecognizer)web.GestureRecognizers.Single()).SendSwiped(web, SwipeDirection.Down);
        return (web, spinner, shown);
    }

    [Fact]
    public void TestPageSwipeReloadsWithTheSpinnerUntilNavigated()
    {
        var (web, spinner, shown) = SwipeDownOnTestPage(responding: true);

        // The spinner is shown and then hidden once navigation is reported, and it is left
        // stopped.
        Assert.Equal([true, false], shown);
        Assert.False(spinner.IsRunning);
    }

    [Fact]
    public async Task TestPageSpinnerHidesAfterTwoSecondsWithoutNavigated()
    {
        var (_, spinner, shown) = SwipeDownOnTestPage(responding: false);
        Assert.Equal([true], shown);

        // The two checks bracket a two-second timeout: still visible at 1.5 s, hidden and stopped
        // by 3 s.
        await Task.Delay(1500);
        Assert.True(spinner.IsVisible);
        await Task.Delay(1500);
        Assert.False(spinner.IsVisible || spinner.IsRunning);
    }

    [Fact]
    public void RefreshCommandReloadsAndClearsIsRefreshing()
    {
        var web = new HybridWebView.HybridWebView { Uri = "https://portal.example/" };
        var navigations = new List<WebNavigationEvent>();
        web.Navigating += (_, e) => navigations.Add(e.NavigationEvent);
        // The model starts refreshing so that the reset to false can be observed.
        var model = new MainPageVM(web) { IsRefreshing = true };
        var changed = new List<string?>();
        model.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        model.RefreshCommand.Execute(null);

        Assert.Equal([WebNavigationEvent.Refresh], navigations);
        Assert.False(model.IsRefreshing);
        // Exactly one change notification is raised, for IsRefreshing.
        Assert.Equal([nameof(MainPageVM.IsRefreshing)], changed);
    }

    [Fact]
    public async Task UtilsKeepTheTokenAndReadFiles()
    {
        Launched.Start();
        var file = Path.GetTempFileName();
        File.WriteAllBytes(file, [1, 2, 3]);

        Assert.True(await Utils.StoreGuid("token-1"));
        Assert.Equal("token-1", await Utils.GetGuid());
        // GetBitmapFromCache returns the file's raw bytes and throws FileNotFoundException for a
        // missing path.
        Assert.Equal([1, 2, 3], Utils.GetBitmapFromCache(file));
        Assert.Throws<FileNotFoundException>(() => Utils.GetBitmapFromCache(file + ".missing"));
    }

    [Theory]
    [InlineData(NetworkAccess.Internet, true)]
    [InlineData(NetworkAccess.ConstrainedInternet, false)]
    public void OnlyFullInternetCountsAsConnected(NetworkAccess access, bool connected)
    {
        // The fresh phone gets the given network access before launch.
        Launched.Start(phone => phone.NetworkAccess = access);

        // ConstrainedInternet does not count as connected.
        Assert.Equal(connected, Utils.CheckInternetConnection());
    }
}
