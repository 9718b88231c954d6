// Stand-in for Unity's Screen: the size and pixel density of the display (960x640 unless set, at 160 dpi).
namespace UnityEngine {
	public static class Screen {
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static float dpi { get; } = 160f;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}

		internal static void resetState() {
			width = 960;
			height = 640;
		}
	}
}
