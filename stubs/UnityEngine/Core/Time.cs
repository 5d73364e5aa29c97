// Stands in for UnityEngine.Time: simulated time advanced by PlayerLoop.Frame.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float levelLoad;
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Advances by simulated frame time, unlike Unity's wall-clock value.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoad; } }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += dt;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			levelLoad = time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}
}
