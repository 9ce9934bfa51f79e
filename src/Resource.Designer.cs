#pragma warning disable 1591

namespace MauiCSharpInteropWebView
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "1.0.0.0")]
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
	{
		public Resource()
		{
		}
	}
}
#pragma warning restore 1591
