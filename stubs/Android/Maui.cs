// Stand-in for MAUI's Android platform: MauiApplication starts the MAUI app on the stand-in phone,
// MauiAppCompatActivity shows its window the way the platform realises it (handlers holding a
// MauiContext, alerts shown by the phone, Quit finishing the activity), and the generated resource
// designer's base holds the app's resource ids.
using Android.Runtime;

namespace _Microsoft.Android.Resource.Designer
{
    public partial class ResourceConstant
    {
        public partial class Drawable
        {
            public const int landingblue = 0x7F080000;
        }
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : global::Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        public static MauiApplication Current { get; private set; } = null!;
        public IServiceProvider Services { get; private set; } = null!;
        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            global::Android.Phone.Current.Install();
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            ((Controls.Application)Application).Handler = new PlatformHandler(new MauiContext(Services), command =>
            {
                if (command == "Terminate") MauiAppCompatActivity.Current?.Finish();
            });
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : global::Android.App.Activity
    {
        internal static MauiAppCompatActivity? Current;

        public Controls.Window MauiWindow { get; private set; } = null!;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Current = this;
            var context = new MauiContext(new PlatformServices(MauiApplication.Current.Services));
            MauiWindow = (Controls.Window)MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            MauiWindow.Handler = new PlatformHandler(context);
            var page = MauiWindow.Page!;
            page.Handler = new PlatformHandler(context);
            if (page is Controls.Shell shell)
                ((Controls.IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent().Handler = new PlatformHandler(context);
        }
    }

    /// <summary>The platform's side of a view: holds the MauiContext and passes commands on.</summary>
    sealed class PlatformHandler(IMauiContext context, Action<string>? onCommand = null) : IViewHandler
    {
        public IElement? VirtualView { get; private set; }
        IView? IViewHandler.VirtualView => VirtualView as IView;
        public IMauiContext? MauiContext { get; private set; } = context;
        /// <summary>
        /// Unlike MAUI's Android handlers, which create native views and measure them, this one has
        /// no platform view and measures every view as zero.
        /// </summary>
        public object? PlatformView => null;
        public object? ContainerView => null;
        public bool HasContainer { get; set; }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

        public void SetVirtualView(IElement view) => VirtualView = view;

        /// <summary>
        /// Property changes go nowhere here, where a MAUI handler's mapper applies each change to
        /// its native view.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        public void Invoke(string command, object? args = null) => onCommand?.Invoke(command);

        public void DisconnectHandler()
        {
        }

        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;

        public void PlatformArrange(Rect frame)
        {
        }
    }

    /// <summary>The app's services, plus the platform's alert dialog, which the phone shows.</summary>
    sealed class PlatformServices(IServiceProvider services) : IKeyedServiceProvider
    {
        const string DisplayAlert = "Microsoft.Maui.Controls.DisplayAlert";

        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) => DisplayAlert.Equals(serviceKey)
            ? new Func<Controls.Page, Controls.Internals.AlertArguments, Task<bool>>(global::Android.Phone.Current.ShowAlert)
            : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType}.");
    }
}
