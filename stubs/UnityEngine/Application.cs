// Stand-in for UnityEngine's Application: an Android player whose levels are the scenes registered with PlayerLoop,
// with its data folders under GAME_DATA_DIR (default: a folder under the system temp dir).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		internal static bool quitRequested;

		/// <summary>
		/// These are fixed values: Unity reports the real platform, editor and play state here,
		/// while this stub always claims an Android player in play mode.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		internal static string DataRoot
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "GameData") : root;
			}
		}

		internal static string Folder(string name)
		{
			string path = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Folder("files"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }

		public static void LoadLevel(string name) { PlayerLoop.QueueLoad(name, false); }
		public static void LoadLevelAdditive(string name) { PlayerLoop.QueueLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.QueueLoad(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return PlayerLoop.QueueLoad(levelName, true); }

		/// <summary>
		/// This only sets a flag, whereas Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		// The addresses the game asked the device to open, oldest first; nothing is opened.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url)
		{
			lock (OpenedURLs) OpenedURLs.Add(url);
			Console.WriteLine("Application.OpenURL: " + url);
		}

		internal static void OnLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null) handler(condition, stackTrace, type);
		}
	}
}
