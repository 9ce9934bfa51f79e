using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MauiCSharpInteropWebView;

namespace MauiCSharpInteropWebView
{
    public class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds the single shell item in code; the flyout is disabled, so there is no side menu.
        /// </summary>
        void InitializeComponent()
        {
            this.SetValue(Shell.FlyoutBehaviorProperty, FlyoutBehavior.Disabled);
            DataTemplate dataTemplate1 = new DataTemplate(typeof(WebPage));
            ShellContent shellContent1 = new ShellContent();
            shellContent1.SetValue(BaseShellItem.TitleProperty, "Home");
            shellContent1.SetValue(ShellContent.ContentTemplateProperty, dataTemplate1);
            shellContent1.Route = "WebPage";
            (this.GetValue(Shell.ItemsProperty as BindableProperty) as IList<ShellItem>)!
                .Add((ShellItem)shellContent1);
        }
    }
}
