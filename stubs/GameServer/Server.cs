// Stand-in for the game's server: HTTP on 127.0.0.1 serving the API under /hnt/, the asset bundles under /assets/<os>/ and
// the banner images under /web/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class Server
	{
		HttpListener listener;
		Thread thread;
		Crypto crypto;
		Api api;
		Assets assets;
		string webDir;
		readonly object stateLock = new object();

		public string BaseUrl { get; private set; }
		public string ApiUrl { get { return BaseUrl + "hnt/"; } }
		public Action<string> Log = Console.WriteLine;

		// Settings: GAME_CRYPT_KEY, GAME_CRYPT_IV (shared with the client), GAME_SERVER_DATA (master data folder),
		// GAME_SERVER_TUTORIAL (tutorial progress of new accounts, 0..8).
		public string Start(int port)
		{
			crypto = new Crypto(Environment.GetEnvironmentVariable("GAME_CRYPT_KEY"), Environment.GetEnvironmentVariable("GAME_CRYPT_IV"));
			string dataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (string.IsNullOrEmpty(dataDir))
				dataDir = Path.Combine(AppContext.BaseDirectory, "Data");
			var master = new Master(dataDir);
			assets = new Assets(dataDir, Log);
			webDir = Path.Combine(dataDir, "web");
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port + "/";
			api = new Api(master, this);
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			Log("[GameServer] listening on " + BaseUrl + " (api " + ApiUrl + ", assets " + BaseUrl + "assets/<os>/)");
			return BaseUrl;
		}

		public void Stop()
		{
			if (listener == null)
				return;
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			listener = null;
		}

		void Loop()
		{
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { break; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			try
			{
				if (path.StartsWith("/hnt/"))
					HandleApi(ctx, path.Substring(5));
				else if (path.StartsWith("/assets/"))
					HandleAsset(ctx, Uri.UnescapeDataString(path.Substring(8)));
				else if (path.StartsWith("/web/"))
					HandleWeb(ctx, Path.GetFileName(Uri.UnescapeDataString(path.Substring(5))));
				else
					Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			}
			catch (Exception e)
			{
				Log("[GameServer] " + path + " failed: " + e);
				try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes("error")); } catch (Exception) { }
			}
		}

		void HandleAsset(HttpListenerContext ctx, string rest)
		{
			// rest = "<os>/<bundle name>"
			int slash = rest.IndexOf('/');
			string name = slash < 0 ? rest : rest.Substring(slash + 1);
			byte[] data = assets.Get(name);
			Log("[GameServer] GET assets/" + rest + " -> " + (data == null ? "404" : data.Length + " bytes"));
			if (data == null)
				Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			else
				Send(ctx, 200, "application/octet-stream", data);
		}

		// The web pages and images the links and banners name, from the data folder's web/ (a missing one is a 404).
		void HandleWeb(HttpListenerContext ctx, string name)
		{
			string file = Path.Combine(webDir, name);
			bool found = name.Length > 0 && File.Exists(file);
			Log("[GameServer] GET web/" + name + " -> " + (found ? "200" : "404"));
			if (found)
				Send(ctx, 200, name.EndsWith(".png") ? "image/png" : "text/html", File.ReadAllBytes(file));
			else
				Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
		}

		void HandleApi(HttpListenerContext ctx, string path)
		{
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			if (!string.IsNullOrEmpty(ctx.Request.Url.Query))
				body = ctx.Request.Url.Query.Substring(1) + (body.Length > 0 ? "&" + body : "");
			bool plain = path.StartsWith("debug/");
			var param = new Dictionary<string, string>();
			bool decryptFailed = false;
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int eq = pair.IndexOf('=');
				string name = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
				string value = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
				if (!plain)
				{
					try { value = crypto.Decrypt(value.Replace(' ', '+')); }
					catch (Exception) { decryptFailed = true; }
				}
				param[name] = value;
			}
			Dictionary<string, object> answer;
			if (decryptFailed)
				answer = Api.Res(1);
			else if (param.ContainsKey("key") && param["key"] != Crypto.MakeKey(param))
			{
				Log("[GameServer] " + path + ": key " + param["key"] + " does not match " + Crypto.MakeKey(param));
				answer = Api.Res(1);
			}
			else
			{
				lock (stateLock)
					answer = api.Call(path, param);
			}
			string json = JsonMapper.ToJson(answer);
			Log("[GameServer] POST hnt/" + path + " -> res " + answer["res"]);
			string text = plain ? json : crypto.Encrypt(json);
			Send(ctx, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static void Send(HttpListenerContext ctx, int status, string type, byte[] data)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.OutputStream.Close();
		}

		public static void Main(string[] args)
		{
			int port = 0;
			int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port);
			var server = new Server();
			string url;
			try { url = server.Start(port); }
			catch (ArgumentException e)
			{
				Console.Error.WriteLine("[GameServer] " + e.Message);
				Environment.Exit(2);
				return;
			}
			Console.WriteLine(url);
			Console.WriteLine(server.ApiUrl);
			var done = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
		}
	}
}
