// Stand-in for EJL's HybridWebView, the MAUI web view whose page talks to .NET. It keeps the page's
// address and history and raises Navigating/Navigated, records each script it evaluates and answers
// it with what the page side set in Answers; SendMessage is the page's hybridWebViewHost.sendMessage.
namespace HybridWebView;

public class HybridWebView : View
{
    readonly Stack<string> history = new();
    string? uri;

    public event EventHandler<WebNavigatingEventArgs>? Navigating;
    public event EventHandler<WebNavigatedEventArgs>? Navigated;

    public object? JSInvokeTarget { get; set; }

    /// <summary>Page side: the scripts evaluated, in order, and what the page answers to a script.</summary>
    public List<string> Scripts { get; } = [];
    public Dictionary<string, string> Answers { get; } = [];

    /// <summary>Page side: false while the server doesn't answer, so a navigation never completes.</summary>
    public bool Responding { get; set; } = true;

    public string? Uri
    {
        get => uri;
        set
        {
            if (uri != null) history.Push(uri);
            Navigate(value, WebNavigationEvent.NewPage);
        }
    }

    public Task<string> EvaluateJavaScriptAsync(string script)
    {
        Scripts.Add(script);
        return Task.FromResult(Answers.GetValueOrDefault(script)!);
    }

    public void Reload() => Navigate(uri, WebNavigationEvent.Refresh);

    public void GoBack()
    {
        if (history.TryPop(out var previous)) Navigate(previous, WebNavigationEvent.Back);
    }

    /// <summary>Page side: hybridWebViewHost.sendMessage(method, data) calls the target's InvokeMethodFromWebsite.</summary>
    public void SendMessage(string method, string data) =>
        JSInvokeTarget?.GetType().GetMethod("InvokeMethodFromWebsite")?.Invoke(JSInvokeTarget, [method, data]);

    void Navigate(string? address, WebNavigationEvent navigationEvent)
    {
        uri = address;
        var source = new UrlWebViewSource { Url = address };
        Navigating?.Invoke(this, new WebNavigatingEventArgs(navigationEvent, source, address));
        if (Responding) Navigated?.Invoke(this, new WebNavigatedEventArgs(navigationEvent, source, address, WebNavigationResult.Success));
    }
}
