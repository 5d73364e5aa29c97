// Stands in for UnityEngine.Caching: WWW.LoadFromCacheOrDownload copies kept under persistentDataPath/Cache.
using System.IO;

namespace UnityEngine
{
	public sealed class Caching
	{
		/// <summary>
		/// Fixed here at 4 GiB, so spaceFree is measured against that amount; in Unity,
		/// maximumAvailableDiskSpace is a property the game can set.
		/// </summary>
		const long maximumAvailableDiskSpace = 4L << 30;
		public static bool enabled { get; set; } = true;

		static string dir { get { return Path.Combine(PlayerLoop.persistentDataPath, "Cache"); } }
		internal static string PathFor(string url, int version) { return Path.Combine(dir, Path.GetFileName(url.Split('?')[0]) + "." + version); }

		public static bool IsVersionCached(string url, int version) { return File.Exists(PathFor(url, version)); }

		public static long spaceOccupied
		{
			get
			{
				long n = 0;
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir))
						n += new FileInfo(f).Length;
				return n;
			}
		}
		public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }

		public static bool CleanCache()
		{
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
			return true;
		}
	}
}
