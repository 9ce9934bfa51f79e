/*
 * Tests of the page's message bridge. Each test launches the app with Launched.Start, which gives
 * it a fresh Phone.Current and resets shared state. It then takes the page's hybrid web view,
 * sends it method names and data through SendMessage, and checks the scripts the view evaluated
 * (web.Scripts), what the fake phone recorded, or what the biometric service was asked. The
 * back-button tests chain several presses on one page, so the order of their steps matters.
 */
using Plugin.Maui.Biometric;

namespace MauiCSharpInteropWebView.Tests;

public class BridgeTests
{
    /// <summary>
    /// The exact script the page evaluates to ask the web app whether leaving is allowed. Tests key
    /// web.Answers by this text to script the web app's reply.
    /// </summary>
    const string AskExit = "WebApp.getExitMobileApp()";

    [Fact]
    public void FirstMessageSendsTheVersionOnce()
    {
        var web = Launched.Start().Page().WebView();

        web.SendMessage("loginstatus", "");
        web.SendMessage("loginstatus", "");

        // Two loginstatus messages are sent, yet exactly one version script appears, so the
        // version goes out on the first message only.
        Assert.Single(web.Scripts, "WebApp.setMobileAppVersion(\"1.0.0\");");
    }

    [Fact]
    public async Task LoginResultStoresATokenThatVerifiesTheUser()
    {
        var web = Launched.Start().Page().WebView();

        // Empty, "success" and "error" are each sent as a login result. The checks below show that
        // none of them is stored as a token: GetGuid stays null and the verification query does
        // not enable app login.
        foreach (var result in new[] { "", "success", "error" }) web.SendMessage("loginresult", result);
        web.SendMessage("ismobileappuserverified", "");
        Assert.Null(await Utils.GetGuid());
        Assert.DoesNotContain("WebApp.enableMobileAppLogin()", web.Scripts);

        // A real token value is stored, so the same verification query now enables app login.
        web.SendMessage("loginresult", "token-1");
        web.SendMessage("ismobileappuserverified", "");
        Assert.Equal("token-1", await Utils.GetGuid());
        Assert.Contains("WebApp.enableMobileAppLogin()", web.Scripts);
    }

    [Fact]
    public void MatchingFingerLogsInWithTheStoredToken()
    {
        // The default biometric service is a shared fake. Its hardware status and whether the
        // finger matches are set before launch so the page sees them.
        var sensor = BiometricAuthenticationService.Default;
        sensor.Status = BiometricHwStatus.Success;
        sensor.FingerMatches = true;
        var web = Launched.Start().Page().WebView();

        web.SendMessage("loginresult", "token-1");
        web.SendMessage("loginwithbiometrics", "");

        // Title, description and the password fallback flag of the prompt are all checked exactly.
        Assert.Equal(("Scan your fingerprint", "Touch the fingerprint sensor to sign in to the application.", true),
            (sensor.Prompt!.Title, sensor.Prompt.Description, sensor.Prompt.AllowPasswordAuth));
        // The stored token is passed to the web app inside double quotes.
        Assert.Equal("WebApp.loginFromApp(\"token-1\")", web.Scripts.Last());
    }

    [Theory]
    [InlineData(BiometricHwStatus.Success, "WebApp.loginFromApp('')")]
    [InlineData(BiometricHwStatus.NoHardware, null)]
    public void OtherFingerOrNoSensorLogsNobodyIn(BiometricHwStatus status, string? expected)
    {
        var sensor = BiometricAuthenticationService.Default;
        sensor.Status = status;
        sensor.FingerMatches = false;
        var web = Launched.Start().Page().WebView();

        web.SendMessage("loginresult", "token-1");
        web.SendMessage("loginwithbiometrics", "");

        // With working hardware and the wrong finger, login is called with an empty single-quoted
        // string. With no hardware, no login script is sent at all. The collection expression
        // builds an expected list with zero or one item.
        Assert.Equal(expected == null ? [] : [expected], web.Scripts.Where(script => script.StartsWith("WebApp.loginFromApp")));
    }

    [Fact]
    public void OpenAppOpensInstalledAppsAndReportsOthers()
    {
        // Only the viber and skype schemes count as installed on this phone.
        var web = Launched.Start(phone => phone.InstalledSchemes.UnionWith(["viber", "skype"])).Page().WebView();

        web.SendMessage("openapp", "viber://forward?text=+385");
        web.SendMessage("openapp", "skype:ana marić?chat");
        web.SendMessage("openapp", "whatsapp://send?text=hi");

        // Opened URIs are escaped: "+" becomes %2B and the space becomes %20, while "ć" is kept.
        // The whatsapp URI is not opened because its scheme is not installed.
        Assert.Equal(["viber://forward?text=%2B385", "skype:ana%20marić?chat"], Phone.Current.Opened);
        // The error script names the missing scheme and the reason "notFound".
        Assert.Equal("WebApp.openAppError(\"whatsapp\",\"notFound\")", web.Scripts.Last());
    }

    [Fact]
    public void OpenUrlAndOpenBrowserOpenTheBrowser()
    {
        var web = Launched.Start().Page().WebView();

        web.SendMessage("openurl", "https://help.example/");
        web.SendMessage("openbrowser", "https://news.example/");

        // Both methods open the browser in SystemPreferred mode.
        Assert.Equal([("https://help.example/", BrowserLaunchMode.SystemPreferred), ("https://news.example/", BrowserLaunchMode.SystemPreferred)],
            Phone.Current.Browsed);
    }

    [Fact]
    public void StartKycWizardShowsThePanel()
    {
        var page = Launched.Start().Page();
        var panel = page.FindByName<Grid>("slBottom");
        // The panel starts hidden, so the later check proves the message showed it.
        Assert.False(panel.IsVisible);

        page.WebView().SendMessage("startkycwizard", "");

        Assert.True(panel.IsVisible);
    }

    [Fact]
    public void OtherMessagesChangeNothing()
    {
        var web = Launched.Start().Page().WebView();

        // Each of these methods gets "true" as its data.
        foreach (var method in new[] { "loginstatus", "scanbetslipcode", "setautosleepmode", "setsafeareacolor", "downloadnewapp", "refreshwebview" })
            web.SendMessage(method, "true");
        web.SendMessage("sharebet", "{\"title\":\"Bet\",\"text\":\"2-1\",\"url\":\"https://portal.example/b/1\"}");
        web.SendMessage("sharebet", "not json");

        // The one script evaluated at launch plus the single version script from the first
        // loginstatus make two. No other method, and neither sharebet payload, valid JSON or not,
        // adds a script or opens an app.
        Assert.Equal(2, web.Scripts.Count);
        Assert.Empty(Phone.Current.Opened);
    }

    [Fact]
    public void BackKeyQuitsUntilThePageHasNavigated()
    {
        var activity = Launched.Start();
        var page = activity.Page();
        // After a navigationresult of "exit", one back press asks the web app and finishes the
        // activity, though no answer was scripted.
        page.WebView().SendMessage("navigationresult", "exit");

        page.SendBackButtonPressed();

        Assert.Equal(AskExit, page.WebView().Scripts.Last());
        Assert.True(activity.IsFinishing);
    }

    [Fact]
    public void BackKeyGoesBackUnlessThePageSaysTrue()
    {
        var activity = Launched.Start();
        var page = activity.Page();
        var web = page.WebView();
        // The launch URI is kept so going back can be checked as a return to it.
        var home = web.Uri;

        web.Uri = "https://portal.example/sports";
        // An answer of "false" makes the back press take the view back to the launch URI.
        web.Answers[AskExit] = "false";
        page.SendBackButtonPressed();
        Assert.Equal(home, web.Uri);

        web.Uri = "https://portal.example/sports";
        // With no answer at all, the back press also goes back and does not finish.
        web.Answers.Remove(AskExit);
        page.SendBackButtonPressed();
        Assert.Equal(home, web.Uri);
        Assert.False(activity.IsFinishing);

        // "True" with a capital counts as yes and finishes the activity.
        web.Answers[AskExit] = "True";
        page.SendBackButtonPressed();
        Assert.True(activity.IsFinishing);
    }

    [Fact]
    public void NavigationResultCountsAsNavigated()
    {
        var activity = Launched.Start();
        var page = activity.Page();
        var web = page.WebView();
        var home = web.Uri;

        // A "home" navigation result is enough for the next back press to navigate back rather
        // than quit.
        web.SendMessage("navigationresult", "home");
        web.Uri = "https://portal.example/sports";
        page.SendBackButtonPressed();

        Assert.Equal(home, web.Uri);
        Assert.False(activity.IsFinishing);
    }
}
