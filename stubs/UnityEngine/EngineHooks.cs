// Stand-in for Unity: the calls that the stand-in frame loop (Engine) makes into input, physics and GUI.
namespace UnityEngine {
	internal static class EngineHooks {
		internal static void beginFrame() {
			Input.beginFrame();
			GUI.beginFrame();
		}
		internal static void afterFixedStep() { Physics.updateTriggers(); }
		internal static void beforeOnGUI() { GUI.beginOnGUI(); }
		internal static void reset() {
			Input.resetState();
			Screen.resetState();
			Debug.resetState();
			QualitySettings.resetState();
			RenderSettings.resetState();
			PlayerPrefs.DeleteAll();
		}
	}
}
