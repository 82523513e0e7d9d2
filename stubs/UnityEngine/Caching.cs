// Stand-in for UnityEngine's Caching: the asset bundle cache of WWW.LoadFromCacheOrDownload, kept as files
// "Caching/<url as file name>/<hash>" under the data root.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;

		static string Root { get { return Application.Folder("Caching"); } }

		internal static string PathFor(string url, Hash128 hash)
		{
			int query = url.IndexOf('?');
			var name = new StringBuilder(query < 0 ? url : url.Substring(0, query));
			foreach (char c in Path.GetInvalidFileNameChars()) name.Replace(c, '_');
			return Path.Combine(Root, name.ToString(), hash.ToString());
		}

		public static long spaceOccupied
		{
			get
			{
				long total = 0;
				foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories)) total += new FileInfo(f).Length;
				return total;
			}
		}

		public static long spaceFree { get { return System.Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied); } }

		/// <summary>
		/// This deletes every cached file and always reports true, while Unity returns false when a
		/// cached bundle is still in use.
		/// </summary>
		public static bool CleanCache()
		{
			Directory.Delete(Root, true);
			return true;
		}

		public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(PathFor(url, hash)); }

		public static bool MarkAsUsed(string url, Hash128 hash)
		{
			string path = PathFor(url, hash);
			if (!File.Exists(path)) return false;
			File.SetLastWriteTimeUtc(path, System.DateTime.UtcNow);
			return true;
		}
	}
}
