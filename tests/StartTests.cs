/*
 * Checks what a launch leaves behind: a shell holding only the Home route to WebPage, a launch URL
 * built from phone details, the injected bridge script, the bar colours, the FCM token log, and a
 * notification permission request that depends on API level and grant.
 */
namespace MauiCSharpInteropWebView.Tests;

public class StartTests
{
    [Fact]
    public void LaunchShowsThePortalInWebPage()
    {
        var activity = Launched.Start();

        var shell = Assert.IsType<AppShell>(activity.MauiWindow.Page);
        Assert.Equal(FlyoutBehavior.Disabled, shell.FlyoutBehavior);
        var content = Assert.Single(shell.Items.SelectMany(item => item.Items).SelectMany(section => section.Items));
        Assert.Equal(("Home", "WebPage"), (content.Title, content.Route));
        var web = activity.Page().WebView();
        // The query carries platform, OS version, app version, maker, model (space as "+") and
        // device idiom.
        Assert.Equal("https://portal.example/api/launch/mobileapp?p=Android&o=14&v=1.0.0&m=Google&d=Pixel+8&i=Phone", web.Uri);
        Assert.Single(web.Scripts, script => script.StartsWith("window.MobileApp = ") && script.Contains("hybridWebViewHost.sendMessage(methodName, methodData)"));

        // The status bar and the navigation bar use the same colour.
        Assert.Equal(unchecked((int)0xFF02263D), activity.Window.StatusBarColor.ToArgb());
        Assert.Equal(unchecked((int)0xFF02263D), activity.Window.NavigationBarColor.ToArgb());
        // Exactly one debug log line is written, carrying the token.
        Assert.Matches("^D/FCM Token: Token: \\w+$", Assert.Single(Phone.Current.Log));
    }

    [Fact]
    public void TokenIsNotLoggedWithoutNetwork()
    {
        Launched.Start(phone => phone.NetworkAccess = NetworkAccess.None);

        // Without network, only a warning is logged and no token.
        Assert.Equal(["W/FCM Token: Failed to get token."], Phone.Current.Log);
    }

    [Theory]
    [InlineData(33, false, true)]
    [InlineData(33, true, false)]
    [InlineData(32, false, false)]
    public void NotificationsPermissionIsAskedOnApi33WhenNotGranted(int apiLevel, bool granted, bool asked)
    {
        Launched.Start(phone =>
        {
            phone.ApiLevel = apiLevel;
            if (granted) phone.Granted.Add("android.permission.POST_NOTIFICATIONS");
        });

        // Each request is flattened into its joined permissions and its request code.
        var requests = Phone.Current.PermissionRequests.Select(request => (string.Join(",", request.Permissions), request.RequestCode));
        // The permission is asked for only on API 33 when not yet granted, with request code 0.
        Assert.Equal(asked ? [("android.permission.POST_NOTIFICATIONS", 0)] : [], requests);
    }
}
