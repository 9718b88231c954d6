// Stand-in for Unity's immediate-mode GUI and GUIStyle: nothing is drawn, each call is recorded; Button reads the mouse.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyle { }

	public static class GUI {
		// stand-in: one GUI call of a frame
		public class Drawn {
			public string kind;
			public Rect screenRect;
			public string text;
		}

		// stand-in: what GUI drew during the current frame, so after a frame has run, all it drew;
		// each frame starts a new list (one read before stays as it was).
		public static List<Drawn> drawn { get; private set; } = new List<Drawn>();

		static bool clickUsed;

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text) {
			record("Label", position, text);
		}

		public static void Label(Rect position, string text, GUIStyle style) {
			record("Label", position, text);
		}

		public static void DrawTexture(Rect position, Texture image) {
			if (image == null) {
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			record("DrawTexture", position, null);
		}

		// True when the left mouse button went down this frame inside the rect; the first such button takes the click.
		public static bool Button(Rect position, string text) {
			record("Button", position, text);
			if (clickUsed || !Input.GetMouseButtonDown(0))
				return false;
			Vector3 mouse = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(mouse.x, Screen.height - mouse.y, 0f));
			clickUsed = position.Contains(new Vector2(p.x, p.y));
			return clickUsed;
		}

		static void record(string kind, Rect rect, string text) {
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(rect.xMin, rect.yMin, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(rect.xMax, rect.yMax, 0f));
			Rect screen = new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
			drawn.Add(new Drawn { kind = kind, screenRect = screen, text = text });
		}

		internal static void beginFrame() {
			drawn = new List<Drawn>();
			clickUsed = false;
		}

		internal static void beginOnGUI() {
			matrix = Matrix4x4.identity;
		}
	}
}
