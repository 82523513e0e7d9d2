// Stand-in for the Kogarasi unity-webview plug-in's WebViewBehavior: records what it is asked; each load starts and finishes on the next frame, nothing is shown.
using System.Collections.Generic;
using UnityEngine;

namespace Kogarasi.WebView
{
	public class WebViewBehavior : MonoBehaviour
	{
		static readonly List<string> requests = new List<string>();

		IWebViewCallback callback;
		readonly Queue<string> loading = new Queue<string>();

		/// <summary>What the web views were asked, oldest first ("load:http://...", "margins:0,0,0,0", "visible:True").</summary>
		public static IList<string> Requests
		{
			get { lock (requests) { return requests.ToArray(); } }
		}

		public void setCallback(IWebViewCallback callback)
		{
			this.callback = callback;
		}

		public void LoadURL(string url)
		{
			Record("load:" + url);
			loading.Enqueue(url);
		}

		public void SetMargins(int left, int top, int right, int bottom)
		{
			Record(string.Format("margins:{0},{1},{2},{3}", left, top, right, bottom));
		}

		public void SetVisibility(bool visibility)
		{
			Record("visible:" + visibility);
		}

		void Update()
		{
			while (loading.Count > 0)
			{
				string url = loading.Dequeue();
				if (callback != null)
				{
					callback.onLoadStart(url);
					callback.onLoadFinish(url);
				}
			}
		}

		public static void ResetForTests()
		{
			lock (requests)
			{
				requests.Clear();
			}
		}

		static void Record(string request)
		{
			lock (requests)
			{
				requests.Add(request);
			}
		}
	}
}
