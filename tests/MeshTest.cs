/*
 * Checks mesh cutting and mesh geometry on a cube. The cube mesh spans -0.5 to 0.5 on each axis
 * and its transform sits at (5, 1, 0). side gives a point's signed distance from that centre along
 * a normal. The tests cut the cube with planes through its centre, check each half's volume, which
 * side of the plane it lies on and that its faces wind outward. They also check inside-point tests
 * and how scaling the transform changes them, and a circle outline built from a segment length.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MeshTest : EngineTest {
	static Transform cube(out Mesh m) {
		m = new Mesh();
		var v = new Vector3[8];
		var uv = new Vector2[8];
		for (int i = 0; i < 8; i++) {
			// Bits 0, 1 and 2 of i pick the x, y and z corners, shifted by -0.5. For example, i =
			// 6 gives (0, 1, 1) − 0.5 = (-0.5, 0.5, 0.5). The uv uses the x and y bits.
			v[i] = new Vector3(i & 1, i >> 1 & 1, i >> 2 & 1) - Vector3.one * 0.5f;
			uv[i] = new Vector2(i & 1, i >> 1 & 1);
		}
		m.vertices = v;
		m.uv = uv;
		// Twelve triangles, two for each face.
		m.triangles = new[] { 0, 2, 6, 0, 6, 4, 1, 5, 7, 1, 7, 3, 0, 4, 5, 0, 5, 1, 2, 3, 7, 2, 7, 6, 0, 1, 3, 0, 3, 2, 4, 6, 7, 4, 7, 5 };
		var t = new GameObject("cube").transform;
		t.position = new Vector3(5, 1, 0);
		return t;
	}

	static float side(Vector3 p, Vector3 n) {
		return Vector3.Dot(p - new Vector3(5, 1, 0), n);
	}

	[Fact]
	public void planeCutsCubeIntoTwoClosedHalves() {
		var t = cube(out Mesh m);
		var n = new Vector3(1, 0.3f, 0).normalized;
		var cut = MeshCutter.cutMeshByPlane(m, t, t.position, n);
		Assert.NotEmpty(cut.cutLine);
		foreach (var half in new[] { cut.objA, cut.objB }) {
			// A plane through the centre splits the unit volume into 0.5 and 0.5. objA lies on the
			// side the normal points to and objB on the other.
			Assert.Equal(0.5f, MeshGeometryHelper.calculateConvexObjectVolume(half), 2);
			var c = MeshGeometryHelper.calculateConvexBaryCenter(half);
			float s = half == cut.objA ? 1 : -1;
			foreach (var tri in half) {
				Assert.All(tri.v, p => Assert.True(s * side(p, n) > -1e-4f));
				// Each triangle's cross product must point away from the half's barycentre, so the
				// triangles of a half, cut face included, wind outward.
				Assert.True(Vector3.Dot(Vector3.Cross(tri.v[1] - tri.v[0], tri.v[2] - tri.v[0]), tri.calculateCenter() - c) > -1e-5f);
			}
		}
		// A plane moved 3 along x misses a cube only 0.5 wide on each side of its centre, so no
		// cut is returned.
		Assert.Null(MeshCutter.cutMeshByPlane(m, t, t.position + Vector3.right * 3, n));
		Assert.True(MeshGeometryHelper.isPointInsideMesh(new Vector3(5.1f, 1, 0.3f), t, m));
		Assert.False(MeshGeometryHelper.isPointInsideMesh(new Vector3(7, 1, 0), t, m));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void insideVolumeAndSidesFollowTheTransformAndNormal() {
		var t = cube(out Mesh m);
		t.localScale = Vector3.one * 2;
		// Scale 2 makes the volume 2³ = 8. Cutting with a downward normal keeps objA below y = 1
		// with volume 4, and scale 8 gives 8³ / 2 = 256.
		Assert.Equal(8f, MeshGeometryHelper.calculateConvexObjectVolume(t, m), 3);
		Assert.True(MeshGeometryHelper.isPointInsideMesh(new Vector3(5.8f, 1, 0.3f), t, m));
		Assert.False(MeshGeometryHelper.isPointInsideMesh(new Vector3(5.1f, -2, 0.3f), t, m));
		var cut = MeshCutter.cutMeshByPlane(m, t, t.position, -Vector3.up);
		Assert.Equal(4f, MeshGeometryHelper.calculateConvexObjectVolume(cut.objA), 2);
		Assert.All(cut.objA, tri => Assert.All(tri.v, p => Assert.True(p.y < 1.0001f)));
		t.localScale = Vector3.one * 8;
		Assert.Equal(256f, MeshGeometryHelper.calculateConvexObjectVolume(MeshCutter.cutMeshByPlane(m, t, t.position, -Vector3.up).objA), 0);

		// Radius 2 with segments of length 2 gives a hexagon, because a 60-degree chord equals the
		// radius. That makes 6 points, all 2 from the centre, in the plane y = 1 and 2 apart in
		// order.
		var c = Shape.create2DCircleWithSegmentOutlineSize(Vector3.one, Vector3.up, 2, 2).points;
		Assert.Equal(6, c.Count);
		Assert.All(c, p => Assert.Equal(2f, (p - Vector3.one).magnitude, 3));
		Assert.All(c, p => Assert.Equal(1f, p.y, 3));
		Assert.Equal(2f, (c.First.Value - c.First.Next.Value).magnitude, 3);
	}
}
