// Stand-in for UnityEngine's Screen and SleepTimeout: a 640x1136 portrait phone screen that never draws.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static float dpi { get { return 326f; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
