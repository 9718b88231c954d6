// Stand-in for Unity's Renderer and SkinnedMeshRenderer: nothing is drawn, they hold the enabled flag and materials.
namespace UnityEngine {
	public class Renderer : Component {
		// Replaced, never changed in place, so a copied renderer can't alter this one's array.
		Material[] _materials = new Material[1];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set {
				Material[] m = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1];
				m[0] = value;
				_materials = m;
			}
		}

		// As in Unity, the first access gives this renderer its own copy of the shared material.
		public Material material {
			get {
				Material m = sharedMaterial;
				if (m == null || m.owner == this)
					return m;
				sharedMaterial = instance(m);
				return sharedMaterial;
			}
		}

		public Material[] materials {
			get {
				Material[] m = (Material[])_materials.Clone();
				for (int i = 0; i < m.Length; i++)
					if (m[i] != null && m[i].owner != this)
						m[i] = instance(m[i]);
				_materials = (Material[])m.Clone();
				return m;
			}
			set { _materials = (Material[])value.Clone(); }
		}

		Material instance(Material source) {
			Material m = new Material(source);
			m.name = source.name + " (Instance)";
			m.owner = this;
			return m;
		}
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh { get; set; }
	}
}
