// Stand-in for Unity's Application: level loading through the stand-in scenes (Engine.registerScene), platform, OpenURL.
namespace UnityEngine {
	public static class Application {
		// stand-in: settable; a desktop player by default.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		// stand-in: the last URL given to OpenURL.
		public static string lastOpenedURL;

		public static bool isPlaying { get { return true; } }

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static void LoadLevel(string name) {
			int index = Engine.sceneIndex(name);
			if (Engine.validLevel(index, name)) Engine.requestLevel(index, null);
		}

		public static void LoadLevel(int index) {
			if (Engine.validLevel(index, "")) Engine.requestLevel(index, null);
		}

		public static AsyncOperation LoadLevelAsync(string levelName) {
			int index = Engine.sceneIndex(levelName);
			if (!Engine.validLevel(index, levelName)) return null;
			var operation = new AsyncOperation { level = index };
			Engine.levelLoads.Add(operation);
			return operation;
		}

		public static void OpenURL(string url) {
			lastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		internal static void reset() {
			platform = RuntimePlatform.LinuxPlayer;
			lastOpenedURL = null;
		}
	}
}
