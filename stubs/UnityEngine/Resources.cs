// Stand-in for Unity's Resources: loads what Engine.registerResource registered under the path.
namespace UnityEngine {
	public static class Resources {
		public static Object Load(string path) {
			Object obj;
			return Engine.resources.TryGetValue(path, out obj) ? obj : null;
		}

		public static AsyncOperation UnloadUnusedAssets() {
			return new AsyncOperation { progress = 1f, isDone = true };
		}
	}
}
