// Stand-in for Unity's Material, Shader, Texture and Texture2D: named colours and texture offsets, no pixels.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) { return new Shader(); }
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		// the renderer this material was copied for by Renderer.material
		internal Renderer owner;

		public Material(Shader shader) { }

		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// A colour never set reads as white, the usual shader default.
		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			offsets[propertyName] = offset;
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { }
	}
}
