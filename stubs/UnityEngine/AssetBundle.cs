// Stand-in for UnityEngine's AssetBundle and AssetBundleManifest, in a plain file format of our own:
// - A bundle file is a ZIP archive. Each entry is one asset; the entry name is the asset name. LoadAsset(name) matches
//   an entry name case-insensitively, with or without its extension and folder. An asset asked for as TextAsset, as
//   Object or with no type is a TextAsset holding the entry's bytes, but a .png/.jpg entry is a Texture2D and a .prefab
//   entry is a GameObject (a blank prefab carrying the components whose type names its lines hold); other types are
//   made as Resources.Load makes them.
// - The manifest bundle is a bundle with an entry named "AssetBundleManifest" whose text holds one line per bundle:
//   "bundleName<TAB>hash" (hash: 32 hex digits, as Hash128.ToString prints it).
//   LoadAsset<AssetBundleManifest>("AssetBundleManifest") returns the AssetBundleManifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		AssetBundle() { }

		internal static bool IsBundle(byte[] binary) { return Read(binary) != null; }

		static AssetBundle Read(byte[] binary)
		{
			if (binary == null) return null;
			try
			{
				var bundle = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (Stream s = e.Open()) s.CopyTo(ms);
						bundle.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
					}
				}
				return bundle;
			}
			catch (InvalidDataException) { return null; }
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = Read(binary);
			if (bundle == null) Debug.LogError("Failed to decompress data for the AssetBundle");
			return bundle;
		}

		int Find(string name)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				string e = entries[i].Key, file = Path.GetFileName(e);
				foreach (string candidate in new[] { e, Path.ChangeExtension(e, null), file, Path.GetFileNameWithoutExtension(file) })
					if (string.Equals(candidate, name, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		public bool Contains(string name) { return Find(name) >= 0; }

		public string[] GetAllAssetNames()
		{
			var names = new string[entries.Count];
			for (int i = 0; i < names.Length; i++) names[i] = entries[i].Key;
			return names;
		}

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		public Object LoadAsset(string name, Type type)
		{
			int i = Find(name);
			return i < 0 ? null : Load(i, type ?? typeof(Object));
		}

		Object Load(int i, Type type)
		{
			string key = entries[i].Key + "|" + type.FullName;
			if (loaded.TryGetValue(key, out Object asset) && asset != null) return asset;
			asset = Resources.MakeAsset(type, Path.GetFileNameWithoutExtension(entries[i].Key), entries[i].Value, Path.GetExtension(entries[i].Key));
			if (asset != null && !type.IsInstanceOfType(asset)) asset = null;
			loaded[key] = asset;
			return asset;
		}

		public Object[] LoadAllAssets()
		{
			var list = new List<Object>();
			for (int i = 0; i < entries.Count; i++) list.Add(Load(i, typeof(Object)));
			return list.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) if (o != null) o.destroyed = true;
			destroyed = true;
		}
	}

	public class AssetBundleManifest : Object
	{
		readonly List<string> names = new List<string>();
		readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();

		internal AssetBundleManifest(byte[] text)
		{
			name = "AssetBundleManifest";
			foreach (string line in Encoding.UTF8.GetString(text).Split('\n'))
			{
				string[] p = line.TrimEnd('\r').Split('\t');
				if (p.Length < 2 || p[0].Length == 0) continue;
				if (!hashes.ContainsKey(p[0])) names.Add(p[0]);
				hashes[p[0]] = Hash128.Parse(p[1].Trim());
			}
		}

		public string[] GetAllAssetBundles() { return names.ToArray(); }

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			return hashes.TryGetValue(assetBundleName, out Hash128 h) ? h : default(Hash128);
		}
	}
}
