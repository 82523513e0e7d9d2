// Stand-in for UnityEngine's Time: a frame clock advanced by PlayerLoop.Tick (fixed step per frame); realtimeSinceStartup is the wall clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float frameDelta, frameTime;
		internal static bool inFixedStep;
		internal static float fixedTime;

		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		/// <summary>
		/// This is not smoothed in this stub, whereas Unity's smoothDeltaTime averages the delta
		/// over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void BeginFrame(float delta)
		{
			frameCount++;
			frameDelta = delta;
			frameTime += delta * timeScale;
		}
	}
}
