/*
 * Defines shared constants, a title string and a refresh flag set false, plus an app-closing
 * interface.
 */
using Android.Content;

namespace MauiCSharpInteropWebView;

public static class ChangeMe
{
    public const string DFN_TITLE = "syvaNor";
    public const Boolean HasRefresh = false;
}

public interface ICloseApplication
{
    void closeApplication();
}
