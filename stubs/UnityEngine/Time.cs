// Stand-in for Unity's Time: scaled frame time advanced by the stand-in frame loop (Engine).
namespace UnityEngine {
	public static class Time {
		internal static double now, fixedNow;
		internal static float delta;
		internal static bool inFixed;

		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
		public static float fixedDeltaTime { get; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void reset() {
			now = fixedNow = 0;
			delta = 0f;
			inFixed = false;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
