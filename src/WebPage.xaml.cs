/*
 * Hosts a hybrid web view on a portal URL and relays calls between the page's script and native
 * device features. The constructor builds a launch query from device and app info, loads the web
 * view, attaches a MyJSInvokeTarget, and registers for MyMessage values that are evaluated as
 * script. After each navigation a window.MobileApp shim is injected that forwards page calls to
 * hybridWebViewHost.sendMessage. Native replies go back as EvaluateJavaScriptAsync calls on WebApp
 * functions. The static iCanExit flag is shared between the back-button handler and the target's
 * navigationresult branch.
 */
using Plugin.Maui.Biometric;
using System.Text.Json;
using CommunityToolkit.Mvvm.Messaging;

namespace MauiCSharpInteropWebView;

public partial class WebPage : ContentPage
{
    /// <summary>
    /// The two values iCanExit takes. While it is DFN_NULL, the back button quits unless the page
    /// answers "false". After it becomes DFN_STAY, the back button quits only on an explicit
    /// "true".
    /// </summary>
    const int DFN_NULL = 0;
    const int DFN_STAY = 1;

    /// <summary>
    /// Static, so the nested target can set it through WebPage.iCanExit. Its default of zero equals
    /// DFN_NULL, and nothing in this class sets it back to DFN_NULL once it is DFN_STAY.
    /// </summary>
    static int iCanExit;

    public readonly IBiometric biometric;

    /// <summary>
    /// Base address of the web view; the path and query built by CreateUrlParameters are appended
    /// to it.
    /// </summary>
    string glbURI = "https://portal.example";
    string glbBarcode = "";

    string sglbSetAutoSleepMode = "";
    /// <summary>
    /// Filled in by CreateUrlParameters. The constructor passes its current value to
    /// MyJSInvokeTarget, so the target only receives the version if CreateUrlParameters has already
    /// run.
    /// </summary>
    string sglbcurrentVersionString = "";

    string sglbParam = "";

    public WebPage()
    {

        InitializeComponent();

        biometric = BiometricAuthenticationService.Default;

        slBottom.IsVisible = false;
        // Order matters: this call sets sglbParam and the version string. ShowFirstTimeScreen and
        // the target construction below both read them.
        CreateUrlParameters();
        ShowFirstTimeScreen();
        myHybridWebView.JSInvokeTarget = new MyJSInvokeTarget(this, sglbcurrentVersionString, biometric, myHybridWebView);

        // Each MyMessage's string is handed to OnMessageReceived, with this page registered as the
        // recipient.
        WeakReferenceMessenger.Default.Register<MyMessage>(this, (r, m) =>
        {
            OnMessageReceived(m.Value);
        });
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Paired with the removal in OnDisappearing, so connectivity updates reach the page only
        // while it is shown.
        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
    }
    /// <summary>
    /// An empty value only shows the "No barcode scanned!" alert. Any other value is run as script
    /// in the web view, and then echoed in an alert.
    /// </summary>
    private async void OnMessageReceived(string value)
    {
        if (value == "")
        {
            await DisplayAlert("Scanner", "No barcode scanned!", "OK");
            return;
        }
        else
        {
            await myHybridWebView.EvaluateJavaScriptAsync(value);
        }
        await DisplayAlert("Barcode received", "arg=" + value, "OK");

    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
    }
    /// <summary>
    /// Returning true consumes the system back action; the quit-or-go-back decision is made later
    /// on the dispatcher. Example: the page answers "" and iCanExit is DFN_NULL, so the app quits.
    /// After a press that went back instead, iCanExit is DFN_STAY, and the same "" now calls
    /// GoBack.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        Dispatcher.Dispatch(async () =>
        {
            string sscript = "WebApp.getExitMobileApp()";
            string sret = await myHybridWebView.EvaluateJavaScriptAsync(sscript);
            // A null script result becomes "" so the ToLower calls below cannot throw.
            sret = sret == null ? "" : sret;
            if (sret.ToLower() == "true" || (iCanExit == DFN_NULL && sret.ToLower() != "false"))
            {
                App.Current.Quit();
            }
            else
            {
                // Any press that does not quit switches to DFN_STAY, so from then on only an
                // explicit "true" quits.
                iCanExit = DFN_STAY;
                myHybridWebView.GoBack();
            }
        });
        return true;
    }
    async void ShowFirstTimeScreen()
    {
        // Produces a URL like glbURI followed by
        // "/api/launch/mobileapp?p=...&o=...&v=...&m=...&d=...&i=...".
        myHybridWebView.Uri = glbURI + sglbParam;

        myHybridWebView.IsVisible = true;
    }

    /// <summary>
    /// Only a downward swipe reloads the current page; the other directions are ignored.
    /// </summary>
    private void OnSwiped(object sender, SwipedEventArgs e)
    {
        if (e.Direction == SwipeDirection.Down)
        {
            myHybridWebView.Reload();
        }
    }
    /// <summary>
    /// Any NetworkAccess other than Internet counts as offline, including Local or
    /// ConstrainedInternet. Exceptions from the script call are swallowed.
    /// </summary>
    async void ShowNoInternetScreen()
    {
        try
        {
            var current = Connectivity.Current.NetworkAccess;
            bool isOffline = false;
            if (current != NetworkAccess.Internet)
            {
                isOffline = true;
            }

            if (isOffline)
            {
                string ssetmode = "offline";
                await myHybridWebView.EvaluateJavaScriptAsync("WebApp.setConnectionStatus('" + ssetmode + "')");
                return;
            }

            string sonmode = "online";
            await myHybridWebView.EvaluateJavaScriptAsync("WebApp.setConnectionStatus('" + sonmode + "')");
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Ignores the event args and reads the current network state fresh through
    /// ShowNoInternetScreen.
    /// </summary>
    async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        ShowNoInternetScreen();
    }
    string CreateUrlParameters()
    {
        var device_display = DeviceDisplay.MainDisplayInfo;
        string sdevice_model = DeviceInfo.Model;
        string sdevice_manufacturer = DeviceInfo.Manufacturer;
        string sdevice_name = DeviceInfo.Name;
        string sdevice_os_version = DeviceInfo.VersionString;
        DevicePlatform sdevice_platform = DeviceInfo.Platform;
        DeviceIdiom sdevice_idiom = DeviceInfo.Idiom;
        DeviceType sdevice_type = DeviceInfo.DeviceType;
        var version = VersionTracking.CurrentVersion;
        sglbcurrentVersionString = AppInfo.VersionString + ".0";
        var app_package_name = AppInfo.PackageName;
        sglbParam = "/api/launch/mobileapp?p=" + System.Net.WebUtility.UrlEncode(sdevice_platform.ToString()) + "&o=" + System.Net.WebUtility.UrlEncode(sdevice_os_version.ToString());
        sglbParam = sglbParam +
       "&v=" + sglbcurrentVersionString +
       "&m=" + System.Net.WebUtility.UrlEncode(sdevice_manufacturer.ToString()) +
       "&d=" + System.Net.WebUtility.UrlEncode(sdevice_model.ToString()) +
       "&i=" + System.Net.WebUtility.UrlEncode(sdevice_idiom.ToString());
        return sglbParam;
    }

    /// <summary>
    /// Runs after every navigation because a newly loaded document starts without window.MobileApp.
    /// Only the second assignment of sscript is evaluated; it routes
    /// invokeMethodFromJavascript(methodName, methodData) to hybridWebViewHost.sendMessage.
    /// </summary>
    private async void myHybridWebView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        string sscript;

        sscript = "window.MobileApp = ";
        sscript += " {invokeMethodFromJavascript: function (methodName, methodData) {alert(methodName);}  ";
        sscript += " };";


        sscript = "window.MobileApp = ";
        sscript += " {invokeMethodFromJavascript: function (methodName, methodData) { hybridWebViewHost.sendMessage(methodName, methodData);  }  ";
        sscript += " };";

        await myHybridWebView.EvaluateJavaScriptAsync(sscript);
    }

    /// <summary>
    /// Receives method/data pairs from the page and acts on them using the page, web view and
    /// biometric service passed to its constructor.
    /// </summary>
    public sealed class MyJSInvokeTarget
    {
        WebPage _mainPage = null;
        /// <summary>
        /// Sent to the page on the first invocation and then cleared to "", so it is reported once
        /// per target.
        /// </summary>
        private string currentVersionString;
        private HybridWebView.HybridWebView myHybridWebView;
        private IBiometric biometric;
        /// <summary>
        /// If strong biometric hardware status is not Success, it returns "" without telling the
        /// page. After a successful authentication, the stored guid is JSON-serialized into a
        /// quoted, escaped JS string literal, with null turned into "". A failed authentication or
        /// any exception sends an empty string instead. Every path returns "".
        /// </summary>
        private async Task<string> ShowBiometrics(string sguid)
        {
            try
            {
                var status = await biometric.GetAuthenticationStatusAsync(AuthenticatorStrength.Strong);
                if (status == BiometricHwStatus.Success)
                {
                    var request = new AuthenticationRequest()
                    {
                        Title = "Scan your fingerprint",
                        Subtitle = "",
                        Description = "Touch the fingerprint sensor to sign in to the application.",
                        AllowPasswordAuth = true
                    };

                    var response = await biometric.AuthenticateAsync(request, CancellationToken.None);
                    if (response.Status == BiometricResponseStatus.Success)
                    {
                        await myHybridWebView.EvaluateJavaScriptAsync("WebApp.loginFromApp(" + JsonSerializer.Serialize(sguid ?? "") + ")");
                    }
                    else
                    {
                        await myHybridWebView.EvaluateJavaScriptAsync("WebApp.loginFromApp('')");
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                await myHybridWebView.EvaluateJavaScriptAsync("WebApp.loginFromApp('')");
                return "";
            }
        }
        /// <summary>
        /// Opens the address in the system-preferred browser; failures are swallowed.
        /// </summary>
        private async Task OpenURL(string surl)
        {
            try
            {
                await Browser.OpenAsync(surl, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        public MyJSInvokeTarget(WebPage mainPage, string version, IBiometric _biometric, HybridWebView.HybridWebView HybridWebView)
        {
            _mainPage = mainPage;
            currentVersionString = version;
            myHybridWebView = HybridWebView;
            biometric = _biometric;
        }
        

        /// <summary>
        /// Runs on the main thread because it touches the web view and page controls. Every call
        /// first reads the stored guid and, on the first call, pushes the version. Method names are
        /// matched after ToLower, so matching ignores case. Unmatched names, and several recognized
        /// ones, return with no effect. Exceptions, including a null method or data, end in the
        /// empty catch.
        /// </summary>
        public async void InvokeMethodFromWebsite(string method, string data)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    string sguid = await Utils.GetGuid();
                    if (currentVersionString != "")
                    {
                        await myHybridWebView.EvaluateJavaScriptAsync("WebApp.setMobileAppVersion(" + JsonSerializer.Serialize(currentVersionString) + ");");
                        currentVersionString = "";
                    }
                    // Data of "", "success" or "error" does nothing. Any other value is stored
                    // through Utils.StoreGuid, and later calls read it back through Utils.GetGuid.
                    if (method.ToLower() == "loginresult")
                    {
                        if (data == "")
                        {
                        }
                        else if (data.ToLower() == "success")
                        {
                            return;
                        }
                        else if (data.ToLower() == "error")
                        {
                            return;
                        }
                        else
                        {
                            await Utils.StoreGuid(data);
                        }
                        return;
                    }
                    if (method.ToLower() == "loginstatus")
                    {
                        return;
                    }
                    if (method.ToLower() == "loginwithbiometrics")
                    {
                        await ShowBiometrics(sguid);
                        return;
                    }
                    if (method.ToLower() == "openapp")
                    {
                        var ret = await _mainPage.OpenApp(data);
                        if (ret.ToString().ToLower() == "false")
                        {
                            string[] parts = data.Split(':');
                            var sinput = "notFound";
                            await myHybridWebView.EvaluateJavaScriptAsync($"WebApp.openAppError({JsonSerializer.Serialize(parts[0])},{JsonSerializer.Serialize(sinput)})");
                        }
                        return;
                    }

                    if (method.ToLower() == "ismobileappuserverified")
                    {
                        // Only a non-empty stored guid enables app login in the page.
                        if (sguid.Length > 0)
                        {
                            await myHybridWebView.EvaluateJavaScriptAsync("WebApp.enableMobileAppLogin()");
                        }

                        return;
                    }

                    if (method.ToLower() == "scanbetslipcode")
                    {
                        return;
                    }

                    // "exit" leaves iCanExit unchanged. Any other value sets DFN_STAY, so later
                    // back presses with an unclear page answer go back instead of quitting.
                    if (method.ToLower() == "navigationresult")
                    {
                        if (data.ToLower() == "exit")
                        {
                        }
                        else
                        {
                            WebPage.iCanExit = DFN_STAY;
                        }
                        return;
                    }

                    if (method.ToLower() == "startkycwizard")
                    {
                        // Shows the bottom panel holding the camera and upload controls. It is
                        // hidden at startup, on cancel, and after a successful upload.
                        _mainPage.slBottom.IsVisible = true;
                        return;
                    }
                    if (method.ToLower() == "openurl" || method.ToLower() == "openbrowser")
                    {
                        await OpenURL(data);
                        return;
                    }
                    if (method.ToLower() == "setautosleepmode")
                    {
                        if (data.ToLower() == "true")
                        {
                            return;
                        }
                        return;
                    }

                    if (method.ToLower() == "sharebet")
                    {
                        // Malformed JSON throws here, and the outer catch absorbs it.
                        var jdata = JsonSerializer.Deserialize<ShareBet>(data);
                        return;
                    }

                    if (method.ToLower() == "setsafeareacolor")
                    {
                        return;
                    }

                    if (method.ToLower() == "downloadnewapp")
                    {
                        if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                        }
                        return;
                    }

                    if (method.ToLower() == "refreshwebview")
                    {
                        return;
                    }
                    return;
                });


            }
            catch (Exception ex)
            {
                ex.ToString();
            }

        }


        /// <summary>
        /// The lowercase property names match lowercase JSON keys, because System.Text.Json matches
        /// names case-sensitively by default.
        /// </summary>
        class ShareBet
        {
            public string title { get; set; }
            public string text { get; set; }
            public string url { get; set; }
        }

        class InstalledNewApp
        {
            public string title { get; set; }
            public string version { get; set; }
            public string url { get; set; }
        }
    }
    /// <summary>
    /// The button is disabled while this runs and re-enabled in finally, even on failure. The steps
    /// are: take a JPEG snapshot, base64 it, and pass it to the page. Any exception shows an alert
    /// and leaves the panel open.
    /// </summary>
    private async void btnTakePicture_Clicked(object sender, EventArgs e)
    {
        (sender as Button).IsEnabled = false;
        try
        {
            // Get image from Camera
            imgID.Source = cameraView.GetSnapShot(Camera.MAUI.ImageFormat.JPEG);

            string s64 = await ConvertImageToBase64(imgID.Source);
            string sdocument_type = "other";
            // DateTime.Now.Ticks gives each capture a name of the form "photo-<ticks>.jpg".
            string sfile_name = "photo-" + DateTime.Now.Ticks.ToString() + ".jpg";
            await myHybridWebView.EvaluateJavaScriptAsync($"WebApp.uploadUserDocuments('{sdocument_type}','{sfile_name}','{s64}')");
            
            slBottom.IsVisible = false;
        }
        catch (Exception ex)
        {
            ex.ToString();
            await DisplayAlert("Upload", "The document could not be uploaded.", "OK");
        }
        finally
        {
            (sender as Button).IsEnabled = true;
        }
    }
    /// <summary>
    /// Null input gives "". The cast throws for image sources that are not stream-based, and the
    /// callers' catch blocks turn that into the upload alert. A null stream gives null.
    /// </summary>
    async Task<string> ConvertImageToBase64(ImageSource imageSource)
    {
        if (imageSource == null) return "";

        using Stream stream = await ((IStreamImageSource)imageSource).GetStreamAsync(CancellationToken.None);
        if (stream != null)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                await stream.CopyToAsync(ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        return null;
    }
    /// <summary>
    /// Cancelling the picker returns null and exits early, while finally still re-enables the
    /// button. The picked stream stays open until this method ends, so ConvertImageToBase64 can
    /// read it through the FromStream lambda first.
    /// </summary>
    private async void btnUpload_Clicked(object sender, EventArgs e)
    {

        (sender as Button).IsEnabled = false;
        try
        {
            FileResult? result = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = "Pick Image Please",
                FileTypes = FilePickerFileType.Images,
            });
            if (result == null) return;
            using var stream = await result.OpenReadAsync();
            imgID.Source = ImageSource.FromStream(() => stream);

            string s64 = await ConvertImageToBase64(imgID.Source);
            string sdocument_type = "other";
            string sfile_name = "photo-" + DateTime.Now.Ticks.ToString() + ".jpg";
            await myHybridWebView.EvaluateJavaScriptAsync($"WebApp.uploadUserDocuments('{sdocument_type}','{sfile_name}','{s64}')");
            
            slBottom.IsVisible = false;
        }
        catch (Exception ex)
        {
            ex.ToString();
            await DisplayAlert("Upload", "The document could not be uploaded.", "OK");
        }
        finally
        {
            (sender as Button).IsEnabled = true;
        }

    }

    /// <summary>
    /// Picks the first reported camera, and First throws if the list is empty. It then stops and
    /// restarts the camera on the main thread.
    /// </summary>
    private void cameraView_CamerasLoaded(object sender, EventArgs e)
    {
        cameraView.Camera = cameraView.Cameras.First();

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await cameraView.StopCameraAsync();
            await cameraView.StartCameraAsync();
        });

    }

    private void btnCancel_Clicked(object sender, EventArgs e)
    {
        slBottom.IsVisible = false;
    }

    private void SetSafeAreaColor(string color)
    {

    }
    /// <summary>
    /// Returns false when no app can handle the URI or when launching throws. CanOpenAsync checks
    /// the original string; only the launched copy is rewritten. Viber URIs get "+" as %2B and
    /// skype URIs get spaces as %20, for example "skype:a b?call" becomes "skype:a%20b?call".
    /// </summary>
    public async Task<bool> OpenApp(string sapp)
    {
        bool bret = true;
        try
        {
            if (await Launcher.Default.CanOpenAsync(sapp))
            {
                if (sapp.IndexOf("viber://") >= 0)
                {
                    sapp = sapp.Replace("+", "%2B");
                }
                else if (sapp.IndexOf("skype:") >= 0)
                {
                    sapp = sapp.Replace(" ", "%20");
                }
                await Launcher.Default.OpenAsync(sapp);
            }
            else
            {
                bret = false;
            }

        }
        catch (Exception ex)
        {
            bret = false;
        }
        return bret;

    }
}
