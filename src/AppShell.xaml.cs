/*
 * Builds the shell in code: flyout disabled, one "Home" item whose template creates a WebPage on
 * demand.
 */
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
        void InitializeComponent()
        {
            this.SetValue(Shell.FlyoutBehaviorProperty, FlyoutBehavior.Disabled);
            DataTemplate dataTemplate = new DataTemplate(typeof(WebPage));
            ShellContent shellContent = new ShellContent();
            shellContent.SetValue(BaseShellItem.TitleProperty, "Home");
            shellContent.SetValue(ShellContent.ContentTemplateProperty, dataTemplate);
            shellContent.Route = "WebPage";
            (this.GetValue(Shell.ItemsProperty) as IList<ShellItem>)!
                .Add(shellContent);
        }
    }
}
