using CommunityToolkit.Mvvm.Messaging.Messages;

namespace MauiCSharpInteropWebView;

/// <summary>
/// Carries a scanned barcode to WebPage, which evaluates it in the page.
/// </summary>
public class MyMessage : ValueChangedMessage<string>
{
    public MyMessage(string value) : base(value)
    {
    }
}
