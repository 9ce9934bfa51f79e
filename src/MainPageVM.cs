/*
 * View model that reloads the injected hybrid web view when RefreshCommand runs, then clears
 * IsRefreshing so that bound views hear of it through PropertyChanged.
 */
using Camera.MAUI;
using Microsoft.Maui.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MauiCSharpInteropWebView
{
    public class MainPageVM : INotifyPropertyChanged
    {
        private bool isRefreshing;
        private HybridWebView.HybridWebView _webView;

        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public Command RefreshCommand { get; set; }

        public MainPageVM(HybridWebView.HybridWebView webView)
        {
            _webView = webView;
            RefreshCommand = new Command(RefreshExecute);
        }

        private void RefreshExecute()
        {
            _webView.Reload();
            // Reset after Reload returns; the setter raises PropertyChanged, so a bound refresh
            // indicator can stop.
            IsRefreshing = false;
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name, so the IsRefreshing setter reports
        /// "IsRefreshing" without passing it.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
