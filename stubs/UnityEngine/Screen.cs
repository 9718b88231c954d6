// Stand-in for Unity's Screen: the size and pixel density of the display (960x640 at 160 dpi unless set).
namespace UnityEngine {
	public static class Screen {
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static float dpi { get; private set; } = 160f;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}

		// stand-in: the pixel density the display reports (0 when unknown)
		public static void setDpi(float dpi) { Screen.dpi = dpi; }

		internal static void resetState() {
			width = 960;
			height = 640;
			dpi = 160f;
		}
	}
}
