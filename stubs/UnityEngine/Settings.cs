// Stand-in for Unity's QualitySettings and RenderSettings: the chosen quality level and the fog switch.
namespace UnityEngine {
	public static class QualitySettings {
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = levelNames.Length - 1;

		public static string[] names { get { return levelNames; } }
		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) { level = index; }

		internal static void resetState() { level = levelNames.Length - 1; }
	}

	public static class RenderSettings {
		public static bool fog;

		internal static void resetState() { fog = false; }
	}
}
