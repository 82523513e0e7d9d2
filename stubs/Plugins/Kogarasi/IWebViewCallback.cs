// Stand-in for the Kogarasi unity-webview plug-in's IWebViewCallback: page load events.
namespace Kogarasi.WebView
{
	public interface IWebViewCallback
	{
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
	}
}
