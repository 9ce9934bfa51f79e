// Stand-in for the phone itself. MAUI Essentials asks it (DeviceInfo, AppInfo, DeviceDisplay,
// SecureStorage, Preferences for VersionTracking, Connectivity, Launcher, Browser, FilePicker), it is the
// dispatcher, and it keeps logcat, notifications, permission requests and the alerts it showed. Where MAUI
// keeps an Android behaviour inside its platform build (file picker types, reading a picked file), the
// phone patches it in with Harmony. What the world outside the app decides (API level, granted
// permissions, installed apps, the network, the file the user picks) is set by the host.
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.Controls.Internals;

namespace Android;

public sealed class Phone : IDeviceInfo, IAppInfo, IDeviceDisplay, ISecureStorage, IPreferences, IConnectivity,
    ILauncher, IBrowser, IFilePicker, IDispatcherProvider, IDispatcher, IFontNamedSizeService
{
    public static Phone Current { get; set; } = new();

    public int ApiLevel { get; set; } = 34;
    public HashSet<string> Granted { get; } = [];
    public List<(string[] Permissions, int RequestCode)> PermissionRequests { get; } = [];
    public List<string> Log { get; } = [];
    public App.NotificationManager Notifications { get; } = new();
    public List<AlertArguments> Alerts { get; } = [];

    /// <summary>The installed apps, by the URI scheme each opens; what the launcher and browser opened.</summary>
    public HashSet<string> InstalledSchemes { get; } = [];
    public List<string> Opened { get; } = [];
    public List<(string Uri, BrowserLaunchMode Mode)> Browsed { get; } = [];

    /// <summary>The file the user picks; null cancels the picker.</summary>
    public string? PickedFile { get; set; }

    internal Firebase.FirebaseApp? FirebaseApp;
    internal string? FcmToken;

    readonly Dictionary<string, string> secureStorage = [];
    readonly Dictionary<string, object?> preferences = [];
    NetworkAccess networkAccess = NetworkAccess.Internet;

    /// <summary>
    /// MAUI keeps the file picker's types and a picked file's read in its platform builds: the phone gives
    /// them Android's, once a process.
    /// </summary>
    static Phone()
    {
        var harmony = new Harmony("Android.Phone");
        foreach (var method in typeof(FilePickerFileType).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => MimeTypes.ContainsKey(m.Name)))
            harmony.Patch(method, prefix: new HarmonyMethod(typeof(Phone), nameof(PlatformFileType)));
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic),
            prefix: new HarmonyMethod(typeof(Phone), nameof(PlatformOpenReadAsync)));
    }

    static readonly Dictionary<string, string[]> MimeTypes = new()
    {
        ["PlatformImageFileType"] = ["image/png", "image/jpeg"], ["PlatformPngFileType"] = ["image/png"],
        ["PlatformJpegFileType"] = ["image/jpeg"], ["PlatformVideoFileType"] = ["video/*"], ["PlatformPdfFileType"] = ["application/pdf"],
    };

    static bool PlatformFileType(MethodBase __originalMethod, ref FilePickerFileType __result)
    {
        __result = new(new Dictionary<DevicePlatform, IEnumerable<string>> { [DevicePlatform.Android] = MimeTypes[__originalMethod.Name] });
        return false;
    }

    static bool PlatformOpenReadAsync(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>Installs the phone under MAUI Essentials and as the dispatcher, as the platform does.</summary>
    internal void Install()
    {
        foreach (var type in new[] { typeof(DeviceInfo), typeof(AppInfo), typeof(DeviceDisplay), typeof(Connectivity) })
            type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [this]);
        foreach (var type in new[] { typeof(SecureStorage), typeof(Preferences), typeof(Launcher), typeof(Browser), typeof(FilePicker) })
            type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [this]);
        DispatcherProvider.SetCurrent(this);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(this);
    }

    internal Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        Alerts.Add(alert);
        Console.WriteLine($"[{alert.Title}] {alert.Message} ({alert.Cancel})");
        return Task.FromResult(false);
    }

    // The device and the installed app.
    string IDeviceInfo.Model => "Pixel 8";
    string IDeviceInfo.Manufacturer => "Google";
    string IDeviceInfo.Name => "Pixel 8";
    string IDeviceInfo.VersionString => "14";
    Version IDeviceInfo.Version => new(14, 0);
    DevicePlatform IDeviceInfo.Platform => DevicePlatform.Android;
    DeviceIdiom IDeviceInfo.Idiom => DeviceIdiom.Phone;
    DeviceType IDeviceInfo.DeviceType => DeviceType.Physical;
    string IAppInfo.PackageName => "com.companyname.mauicsharpinteropwebview";
    string IAppInfo.Name => "iN2BET";
    string IAppInfo.VersionString => "1.0";
    Version IAppInfo.Version => new(1, 0);
    string IAppInfo.BuildString => "1";
    AppTheme IAppInfo.RequestedTheme => AppTheme.Dark;
    AppPackagingModel IAppInfo.PackagingModel => AppPackagingModel.Packaged;
    LayoutDirection IAppInfo.RequestedLayoutDirection => LayoutDirection.LeftToRight;
    void IAppInfo.ShowSettingsUI() => Opened.Add("package:com.companyname.mauicsharpinteropwebview");
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged;

    // Storage.
    public Task<string?> GetAsync(string key) => Task.FromResult(secureStorage.GetValueOrDefault(key));
    public Task SetAsync(string key, string value) { secureStorage[key] = value; return Task.CompletedTask; }
    public bool Remove(string key) => secureStorage.Remove(key);
    public void RemoveAll() => secureStorage.Clear();
    public bool ContainsKey(string key, string? sharedName) => preferences.ContainsKey($"{sharedName}/{key}");
    public void Remove(string key, string? sharedName) => preferences.Remove($"{sharedName}/{key}");
    public void Clear(string? sharedName) => preferences.Clear();
    public void Set<T>(string key, T value, string? sharedName) => preferences[$"{sharedName}/{key}"] = value;
    public T Get<T>(string key, T defaultValue, string? sharedName) =>
        preferences.TryGetValue($"{sharedName}/{key}", out var value) ? (T)value! : defaultValue;

    // The network: setting NetworkAccess is a change that the phone reports.
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => networkAccess == NetworkAccess.None ? [] : [ConnectionProfile.WiFi];
    public NetworkAccess NetworkAccess
    {
        get => networkAccess;
        set
        {
            networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    // Other apps, the browser and the file picker.
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(InstalledSchemes.Contains(uri.Scheme));
    public Task<bool> OpenAsync(Uri uri) { Opened.Add(uri.OriginalString); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { Opened.Add(request.File.FullPath); return Task.FromResult(true); }
    public async Task<bool> TryOpenAsync(Uri uri) => await CanOpenAsync(uri) && await OpenAsync(uri);
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Browsed.Add((uri.OriginalString, options.LaunchMode)); return Task.FromResult(true); }
    public Task<FileResult?> PickAsync(PickOptions? options) =>
        Task.FromResult(PickedFile == null ? null : new FileResult(PickedFile));
    public async Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options) => await PickAsync(options) is { } file ? [file] : null;

    // The main thread: work runs as it comes.
    public IDispatcher GetForCurrentThread() => this;
    public bool IsDispatchRequired => false;
    public bool Dispatch(Action action) { action(); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, _ => 14
    };
}
