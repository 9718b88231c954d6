using UnityEngine;

public static class Defines
{
		public const int ASSET_BUNDLE_VERSION = 2;

		/// <summary>
		/// Placeholder {1} takes the bundle version and {0} the scene name.
		/// </summary>
		public const string ASSET_BUNDLE_URL = "http://assets.example/szh-asset-bundles/streamed-android-v{1}-{0}.unity3d";

		// when deploying apk with obb file, dont load level asset bundle at runtime, take .obb file instead !

		public static bool ASSET_USE_OBB_FILE = false;
		
		/// <summary>
		/// Scenes loaded from asset bundles instead of the build.
		/// </summary>
		public static string[] ASSET_BUNDLE_SCENES = new string[] {"scene5", "scene6", "scene7", "scene8"};
}
