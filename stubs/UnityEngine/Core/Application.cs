// Stands in for UnityEngine.Application: the player on this machine, its paths, and scene loading through PlayerLoop.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;
		internal static readonly List<string> openedURLs = new List<string>();
		internal static bool quitRequested;

		/// <summary>
		/// These are fixed values for a standalone player that is always playing, unlike Unity,
		/// which reports the editor or web player when running there.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				while (c.Parent.Name != "")
					c = c.Parent;
				switch (c.Name)
				{
					case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
					case "sr": case "hr": case "bs": return SystemLanguage.SerboCroatian;
				}
				SystemLanguage l;
				return c.Name == "" ? SystemLanguage.English
					: System.Enum.TryParse(c.EnglishName, out l) ? l : SystemLanguage.Unknown;
			}
		}

		public static string dataPath { get { return PlayerLoop.dataPath; } }
		public static string persistentDataPath { get { return PlayerLoop.persistentDataPath; } }
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		/// <summary>
		/// The URL is only recorded and printed in this stub, unlike Unity, which opens it in the
		/// system's browser.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); System.Console.Out.WriteLine("Application.OpenURL: " + url); }
		/// <summary>
		/// Quitting only sets a flag in this stub, unlike Unity, which ends the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }

		public static int loadedLevel { get { return PlayerLoop.loadedLevel; } }
		public static string loadedLevelName { get { return PlayerLoop.loadedLevelName; } }
		public static int levelCount { get { int n = 0; foreach (string s in PlayerLoop.sceneNames) if (PlayerLoop.inBuild.Contains(s)) n++; return n; } }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return PlayerLoop.available.Contains(levelName); }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < PlayerLoop.sceneNames.Count && CanStreamedLevelBeLoaded(PlayerLoop.sceneNames[levelIndex]); }
		/// <summary>
		/// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports fractions while a
		/// level is still streaming.
		/// </summary>
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int levelIndex) { return CanStreamedLevelBeLoaded(levelIndex) ? 1f : 0f; }

		public static void LoadLevel(int index) { PlayerLoop.QueueLoad(index, false); }
		public static void LoadLevel(string name) { PlayerLoop.QueueLoad(PlayerLoop.sceneNames.IndexOf(name), false); }
		public static void LoadLevelAdditive(int index) { PlayerLoop.QueueLoad(index, true); }
		public static void LoadLevelAdditive(string name) { PlayerLoop.QueueLoad(PlayerLoop.sceneNames.IndexOf(name), true); }
		public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.QueueLoad(index, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.QueueLoad(PlayerLoop.sceneNames.IndexOf(levelName), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return PlayerLoop.QueueLoad(index, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return PlayerLoop.QueueLoad(PlayerLoop.sceneNames.IndexOf(levelName), true); }

		internal static void Reset()
		{
			logCallback = null;
			openedURLs.Clear();
			quitRequested = false;
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
