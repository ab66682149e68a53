// Stand-in for UnityEngine.Time: frame clock driven by Host.Tick (fixed frame step, scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float dt, udt, scale = 1f;
		internal static bool inFixed;

		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0 ? 0 : value; }
		}
		static float levelLoadTime;

		internal static void Reset()
		{
			scale = 1f; time = 0; unscaledTime = 0; frameCount = 0; levelLoadTime = 0;
			fixedDeltaTime = 0.02f; inFixed = false;
			udt = Host.FrameTime; dt = udt;
		}

		internal static void BeginFrame(float frame)
		{
			udt = frame;
			dt = frame * scale;
			time += dt;
			unscaledTime += frame;
			frameCount++;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }
	}
}
