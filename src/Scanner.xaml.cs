/*
 * A content page with a barcodeData string that starts empty.
 */
namespace MauiCSharpInteropWebView;

public partial class Scanner : ContentPage
{
    public string barcodeData { get; set; }

    public Scanner()
	{
        InitializeComponent();

        barcodeData = "";        
    }
}
