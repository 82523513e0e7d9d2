// Stand-in for UnityEngine's Resources: assets read from the resource folder GAME_RESOURCES_DIR (default "Resources" under
// the data root); Load("a/b") takes the file a/b.* . Text and binary files load as TextAsset, a .json file loads as the
// ScriptableObject type asked for (its serialized fields by name), a .asset file as the ScriptableObject its "m_Script" names
// when no type is asked for (as Unity's asset file names its script), an image as Texture2D, other files as a blank asset of the type asked for.
// A missing resource, and any prefab, gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Application.DataRoot, "Resources") : dir;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null) return null;
			string key = file + "|" + systemTypeInstance.FullName;
			if (loaded.TryGetValue(key, out Object asset) && asset != null) return asset;
			asset = MakeAsset(systemTypeInstance, Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file), Path.GetExtension(file));
			if (asset != null && !systemTypeInstance.IsInstanceOfType(asset)) asset = null;
			if (asset != null) loaded[key] = asset;
			return asset;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string match = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileNameWithoutExtension(f);
				if (n == stem) return f;
				if (match == null && string.Equals(n, stem, StringComparison.OrdinalIgnoreCase)) match = f;
			}
			return match;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(loaded))
				if (ReferenceEquals(kv.Value, assetToUnload)) loaded.Remove(kv.Key);
		}

		internal static Type FindType(string typeName, Type baseType = null)
		{
			if (typeName.Length == 0) return null;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName);
				if (t != null && (baseType ?? typeof(Component)).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		// Makes the asset of the type asked for from a file's bytes; shared with AssetBundle.
		internal static Object MakeAsset(Type type, string name, byte[] bytes, string ext = null)
		{
			Object asset;
			ext = (ext ?? "").ToLowerInvariant();
			if (ext == ".prefab" && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				var prefab = new GameObject(name, true);
				foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
				{
					Type t = FindType(line.Trim());
					if (t != null) prefab.AddComponent(t);
				}
				SceneData.AddParts(prefab, name);
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type);
			}
			if (type == typeof(Object) && (ext == ".png" || ext == ".jpg")) type = typeof(Texture2D);
			if (type == typeof(Object) && ext == ".asset")
				using (JsonDocument doc = JsonDocument.Parse(bytes))
					type = FindType(doc.RootElement.GetProperty("m_Script").GetString(), typeof(ScriptableObject)) ?? type;
			if (type == typeof(Object) || type == typeof(TextAsset)) asset = new TextAsset(bytes);
			else if (type == typeof(AssetBundleManifest)) asset = new AssetBundleManifest(bytes);
			else if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				asset = tex;
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				asset = ScriptableObject.CreateInstance(type);
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(bytes)) SceneData.FromJson(asset, doc.RootElement);
				}
				catch (Exception e)
				{
					Debug.LogError("Resource " + name + " is not JSON for " + type.Name + ": " + e.Message);
					return null;
				}
			}
			else asset = SceneData.Placeholder(type, name, 1);
			if (asset != null) asset.name = name;
			return asset;
		}
	}
}
