// Stand-in for Unity's Mesh: vertex, uv, normal and triangle arrays (handed out as copies), bounds and normals computed.
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Bounds bounds { get; private set; }

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals {
			get { return (Vector3[])_normals.Clone(); }
			set { _normals = (Vector3[])value.Clone(); }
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
				foreach (int i in value) {
					if (i < 0 || i >= _vertices.Length) {
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				}
				subMeshes = new List<int[]> { (int[])value.Clone() };
				RecalculateBounds();
			}
		}

		public int subMeshCount {
			get { return subMeshes.Count; }
			set {
				while (subMeshes.Count > value)
					subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < value)
					subMeshes.Add(new int[0]);
			}
		}

		public void Clear() {
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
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

		// Each vertex gets the normalized sum of its triangles' area-weighted face normals.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[_vertices.Length];
			foreach (int[] t in subMeshes) {
				for (int i = 0; i + 2 < t.Length; i += 3) {
					Vector3 face = Vector3.Cross(_vertices[t[i + 1]] - _vertices[t[i]], _vertices[t[i + 2]] - _vertices[t[i]]);
					n[t[i]] += face;
					n[t[i + 1]] += face;
					n[t[i + 2]] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			_normals = n;
		}
	}
}
