/*
 * Adds a WebViewBehavior in Awake and exposes it through the static instance. OpenWeb sets the
 * callback before it loads and shows the page, and CloseWeb hides the view and drops the callback.
 */
using Kogarasi.WebView;
using UnityEngine;

/// <summary>
/// ウェブビューの窓口. GlobalObject に付けて使う.
/// </summary>
public class WebViewObject : MonoBehaviour
{
	public static WebViewObject instance;

	WebViewBehavior webView;

	void Awake()
	{
		instance = this;
		webView = gameObject.AddComponent<WebViewBehavior>();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// ページを開いて表示する. 読み込みの経過は callback へ.
	/// </summary>
	public void OpenWeb(string url, IWebViewCallback callback)
	{
		webView.setCallback(callback);
		webView.LoadURL(url);
		webView.SetVisibility(true);
	}

	/// <summary>
	/// 表示位置（左上）と大きさ. 画面端からの余白に直して渡す.
	/// </summary>
	public void SetMarginsPosition(int x, int y, int width, int height)
	{
		// For example, on a 1080-wide screen, x 40 and width 1000 give a right margin of 40.
		webView.SetMargins(x, y, Screen.width - (x + width), Screen.height - (y + height));
	}

	public void CloseWeb()
	{
		webView.SetVisibility(false);
		webView.setCallback(null);
	}
}
