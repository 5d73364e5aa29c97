// Stands in for UnityEngine.Screen: a 1280x720 160 dpi screen, settable by SetResolution.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get; internal set; } = 160f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// Applies at once, whereas Unity applies it when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false);
			dpi = 160f;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
