// Stand-in for the game's asset site: builds the asset bundles (ZIP archives of TextAssets, the engine stand-in's
// bundle format) and the manifest bundle from the master data files in Data/assets at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class Assets
	{
		// bundle name ("UnitDataBin.unity3d", "ArenaDataBin/ArenaList.unity3d", "android.unity3d") -> bytes
		// looked up ignoring case: the client asks for bundle names in lower case, as Unity names them
		readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		Func<byte[], uint, byte[]> encoder;
		readonly Action<string> log;

		// Data/assets layout:
		//   X/Y.ext        -> bundle "X/Y.unity3d" holding the one asset "Y"
		//   &X/Y.ext       -> bundle "X.unity3d" holding the asset "Y" (one bundle for the whole folder)
		// by extension: .json/.txt/.tsv are text, encoded with the client's ObfuscatedText writer;
		// .table.tsv is a table converted to the client's binary row format (Tables.cs), then encoded;
		// .bytes is stored as it is; .png (a Texture2D) and .prefab (a prefab carrying the components named on its lines)
		// are stored as they are under their file name.
		public Assets(string dataDir, Action<string> log)
		{
			this.log = log;
			FindEncoder();
			string root = Path.Combine(dataDir, "assets");
			var contents = new SortedDictionary<string, SortedDictionary<string, byte[]>>(StringComparer.Ordinal);
			if (Directory.Exists(root))
			{
				foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				{
					string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
					string fileName = Path.GetFileName(rel);
					string dir = Path.GetDirectoryName(rel).Replace('\\', '/');
					string assetName = fileName.Substring(0, fileName.IndexOf('.') < 0 ? fileName.Length : fileName.IndexOf('.'));
					string bundle;
					if (dir.Contains("&"))
						bundle = dir.Replace("&", "") + ".unity3d";
					else
						bundle = (dir.Length > 0 ? dir + "/" : "") + assetName + ".unity3d";
					// bundle names are lower case, as the engine writes them in its manifest
					bundle = bundle.ToLowerInvariant();
					if (!contents.ContainsKey(bundle))
						contents[bundle] = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
					// a raw file keeps its whole name: an image or a prefab by its extension is known to the engine stand-in
					// as what it is, and "a.ca.bytes" is the asset "a.ca" beside the image "a.png"
					contents[bundle][Raw(fileName) ? fileName : assetName] = Load(file, fileName, assetName);
				}
			}
			var manifest = new StringBuilder();
			foreach (var pair in contents)
			{
				byte[] zip = Zip(pair.Value);
				bundles[pair.Key] = zip;
				// bundle names are lower case, as the engine names them when it builds them
				manifest.Append(pair.Key.ToLowerInvariant()).Append('\t').Append(Convert.ToHexString(MD5.HashData(zip)).ToLowerInvariant()).Append('\n');
			}
			var manifestEntry = new SortedDictionary<string, byte[]> { { "AssetBundleManifest", Encoding.UTF8.GetBytes(manifest.ToString()) } };
			bundles["android.unity3d"] = Zip(manifestEntry);
			bundles["ios.unity3d"] = bundles["android.unity3d"];
			log("[GameServer] built " + contents.Count + " asset bundles and the manifest from " + root);
		}

		public byte[] Get(string name)
		{
			byte[] data;
			return bundles.TryGetValue(name, out data) ? data : null;
		}

		byte[] Load(string file, string fileName, string assetName)
		{
			if (Raw(fileName))
				return File.ReadAllBytes(file);
			byte[] plain = fileName.EndsWith(".table.tsv") ? Tables.ToBinary(assetName, File.ReadAllText(file)) : File.ReadAllBytes(file);
			if (encoder == null)
				return plain;
			// a fixed seed per asset keeps the bundle bytes, and so the manifest hashes, the same from run to run
			return encoder(plain, Crypto.Crc32(Encoding.UTF8.GetBytes(assetName)));
		}

		static bool Raw(string fileName)
		{
			return fileName.EndsWith(".bytes") || fileName.EndsWith(".png") || fileName.EndsWith(".prefab");
		}

		static byte[] Zip(SortedDictionary<string, byte[]> entries)
		{
			using (var ms = new MemoryStream())
			{
				using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				{
					foreach (var e in entries)
					{
						var entry = zip.CreateEntry(e.Key, CompressionLevel.Optimal);
						entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
						using (var s = entry.Open())
							s.Write(e.Value, 0, e.Value.Length);
					}
				}
				return ms.ToArray();
			}
		}

		// The master data assets are stored in the client's obfuscated form, written with the client's own
		// ObfuscatedText.EncodeFromBin(byte[], uint). The server does not link the client: the method is found at
		// run time in the loaded "Game" assembly (the Player runs the server in-process) or in the assembly named by
		// the setting GAME_CLIENT_ASSEMBLY. Without it the assets are served plain, which the client cannot read.
		void FindEncoder()
		{
			Type type = null;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = asm.GetType("ObfuscatedText")) != null)
					break;
			if (type == null)
			{
				try { type = Assembly.Load(new AssemblyName("Game")).GetType("ObfuscatedText"); }
				catch (Exception) { }
			}
			string path = Environment.GetEnvironmentVariable("GAME_CLIENT_ASSEMBLY");
			if (type == null && !string.IsNullOrEmpty(path))
			{
				try { type = Assembly.LoadFrom(path).GetType("ObfuscatedText"); }
				catch (Exception e) { log("[GameServer] cannot load " + path + ": " + e.Message); }
			}
			MethodInfo method = type == null ? null : type.GetMethod("EncodeFromBin", new Type[] { typeof(byte[]), typeof(uint) });
			if (method == null)
			{
				log("[GameServer] warning: the client's ObfuscatedText writer was not found (set GAME_CLIENT_ASSEMBLY); master data is served plain");
				return;
			}
			encoder = (data, seed) => (byte[])method.Invoke(null, new object[] { data, seed });
		}
	}
}
