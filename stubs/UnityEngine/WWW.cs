// Stand-in for UnityEngine's WWW: a real HTTP request (System.Net.Http) run on a background task; isDone turns true
// when the response has arrived. LoadFromCacheOrDownload keeps asset bundles in the Caching folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseCookies = false });
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly string cachePath;
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		AssetBundle bundle;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Fetch(postData, headers));
		}

		WWW(string url, string cachePath)
		{
			this.url = url;
			this.cachePath = cachePath;
			if (File.Exists(cachePath))
			{
				data = File.ReadAllBytes(cachePath);
				done = true;
			}
			else Task.Run(() => Fetch(null, null));
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress stays at 0 until the whole response has arrived and then jumps to 1 in this
		/// stub, whereas Unity's WWW reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public string error { get { return done ? err : null; } }
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || err != null) return null;
				return bundle ?? (bundle = AssetBundle.LoadFromMemory(data));
			}
		}

		public Texture2D texture
		{
			get { return done && err == null ? (Texture2D)Resources.MakeAsset(typeof(Texture2D), Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), data) : null; }
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
				}
				else
				{
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					string contentType = "application/x-www-form-urlencoded";
					if (requestHeaders != null)
					{
						foreach (KeyValuePair<string, string> h in requestHeaders)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					if (postData != null)
					{
						req.Content = new ByteArrayContent(postData);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage res = await http.SendAsync(req, cancel.Token))
					{
						data = await res.Content.ReadAsByteArrayAsync(cancel.Token);
						headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
						foreach (var h in res.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in res.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				if (err == null && cachePath != null)
				{
					if (!AssetBundle.IsBundle(data)) err = "Failed to decompress data for the AssetBundle '" + url + "'.";
					else
					{
						Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
						File.WriteAllBytes(cachePath, data);
					}
				}
			}
			catch (Exception e)
			{
				err = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, Caching.PathFor(url, hash)); }
	}

	public sealed class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();
		readonly Dictionary<string, string> formHeaders = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(formHeaders); } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}
}
