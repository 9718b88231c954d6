// Stand-in for Unity's Mesh: vertex, uv and triangle arrays (handed out as copies) and bounds; nothing reads normals, so none are kept.
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Bounds bounds { get; private set; }

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = (Vector2[])value.Clone(); }
		}

		// All submeshes' triangles one after another; setting them leaves one submesh.
		public int[] triangles {
			get {
				List<int> all = new List<int>();
				foreach (int[] t in subMeshes)
					all.AddRange(t);
				return all.ToArray();
			}
			set {
				subMeshes = new List<int[]> { (int[])value.Clone() };
				RecalculateBounds();
			}
		}

		public int subMeshCount {
			get { return subMeshes.Count; }
			set {
				while (subMeshes.Count < value)
					subMeshes.Add(new int[0]);
			}
		}

		public void Clear() {
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			for (int i = 0; i < subMeshes.Count; i++)
				subMeshes[i] = new int[0];
			bounds = new Bounds();
		}

		public void RecalculateBounds() {
			Bounds b = _vertices.Length > 0 ? new Bounds(_vertices[0], Vector3.zero) : new Bounds();
			foreach (Vector3 v in _vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals() { }
	}
}
