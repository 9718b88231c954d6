using System;

/// <summary>
/// Möller's triangle-triangle intersection test ("A Fast Triangle-Triangle Intersection Test",
/// 1997) in its form that also gives the intersection segment. Points are float[3] {x, y, z}.
/// </summary>
public static class TriTriIntersection {
	// Plane distances closer to zero than this count as on the plane.
	private const float EPSILON = 0.000001f;

	/// <summary>
	/// Returns 1 when the triangles V and U intersect, else 0. When they cross, isectpt1 and
	/// isectpt2 get the ends of the intersection segment. When they lie in one plane, coplanar is
	/// set to 1, the points stay untouched and the result tells whether they overlap in that plane.
	/// </summary>
	public static int tri_tri_intersect_with_isectline(float[] V0, float[] V1, float[] V2, float[] U0, float[] U1, float[] U2,
		ref int coplanar, ref float[] isectpt1, ref float[] isectpt2) {
		coplanar = 0;

		// plane of V: N1.x + d1 = 0, and U's corners against it
		float[] N1 = cross(sub(V1, V0), sub(V2, V0));
		float d1 = -dot(N1, V0);
		float du0 = snapToZero(dot(N1, U0) + d1);
		float du1 = snapToZero(dot(N1, U1) + d1);
		float du2 = snapToZero(dot(N1, U2) + d1);
		if (du0 * du1 > 0f && du0 * du2 > 0f) {
			return 0;
		}

		float[] N2 = cross(sub(U1, U0), sub(U2, U0));
		float d2 = -dot(N2, U0);
		float dv0 = snapToZero(dot(N2, V0) + d2);
		float dv1 = snapToZero(dot(N2, V1) + d2);
		float dv2 = snapToZero(dot(N2, V2) + d2);
		if (dv0 * dv1 > 0f && dv0 * dv2 > 0f) {
			return 0;
		}

		// Both planes meet in a line along D; positions on it are compared by their coordinate on
		// D's largest axis.
		float[] D = cross(N1, N2);
		int axis = largestAxis(D);

		float[] vStart, vEnd, uStart, uEnd;
		if (!computeInterval(V0, V1, V2, dv0, dv1, dv2, axis, out vStart, out vEnd)) {
			coplanar = 1;
			return coplanarTriTri(N1, V0, V1, V2, U0, U1, U2) ? 1 : 0;
		}
		computeInterval(U0, U1, U2, du0, du1, du2, axis, out uStart, out uEnd);

		if (vEnd[axis] < uStart[axis] || uEnd[axis] < vStart[axis]) {
			return 0;
		}
		set(isectpt1, uStart[axis] < vStart[axis] ? vStart : uStart);
		set(isectpt2, uEnd[axis] < vEnd[axis] ? uEnd : vEnd);
		return 1;
	}

	/// <summary>
	/// The part of the line where the triangle p0, p1, p2 lies, given its corners' distances to the
	/// other plane: the points where the two edges from the corner alone on its side cross that
	/// plane, ordered along axis. False when all three corners lie in the plane.
	/// </summary>
	private static bool computeInterval(float[] p0, float[] p1, float[] p2, float d0, float d1, float d2, int axis,
		out float[] start, out float[] end) {
		start = null;
		end = null;
		float[] lone, a, b;
		float dLone, da, db;
		if (d0 * d1 > 0f) {
			lone = p2; dLone = d2; a = p0; da = d0; b = p1; db = d1;
		}
		else if (d0 * d2 > 0f) {
			lone = p1; dLone = d1; a = p0; da = d0; b = p2; db = d2;
		}
		else if (d1 * d2 > 0f || d0 != 0f) {
			lone = p0; dLone = d0; a = p1; da = d1; b = p2; db = d2;
		}
		else if (d1 != 0f) {
			lone = p1; dLone = d1; a = p0; da = d0; b = p2; db = d2;
		}
		else if (d2 != 0f) {
			lone = p2; dLone = d2; a = p0; da = d0; b = p1; db = d1;
		}
		else {
			return false;
		}
		start = edgeCrossing(lone, dLone, a, da);
		end = edgeCrossing(lone, dLone, b, db);
		if (end[axis] < start[axis]) {
			float[] t = start;
			start = end;
			end = t;
		}
		return true;
	}

	private static float[] edgeCrossing(float[] from, float dFrom, float[] to, float dTo) {
		float s = dFrom / (dFrom - dTo);
		float[] p = new float[3];
		for (int i = 0; i < 3; i++) {
			p[i] = from[i] + (to[i] - from[i]) * s;
		}
		return p;
	}

	/// <summary>
	/// Triangles in one plane, with normal N, overlap when an edge of one crosses an edge of the
	/// other or one lies inside the other; tested in the axis plane where they show largest.
	/// </summary>
	private static bool coplanarTriTri(float[] N, float[] V0, float[] V1, float[] V2, float[] U0, float[] U1, float[] U2) {
		int drop = largestAxis(N);
		int i0 = drop == 0 ? 1 : 0;
		int i1 = drop == 2 ? 1 : 2;
		float[][] v = { project(V0, i0, i1), project(V1, i0, i1), project(V2, i0, i1) };
		float[][] u = { project(U0, i0, i1), project(U1, i0, i1), project(U2, i0, i1) };
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 3; j++) {
				if (segmentsIntersect(v[i], v[(i + 1) % 3], u[j], u[(j + 1) % 3])) {
					return true;
				}
			}
		}
		return pointInTriangle(v[0], u) || pointInTriangle(u[0], v);
	}

	private static float[] project(float[] p, int i0, int i1) {
		return new float[] { p[i0], p[i1] };
	}

	private static float orient(float[] a, float[] b, float[] c) {
		return (b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0]);
	}

	private static bool segmentsIntersect(float[] a, float[] b, float[] c, float[] d) {
		float o1 = orient(a, b, c);
		float o2 = orient(a, b, d);
		if (o1 == 0f && o2 == 0f) {
			// on one line: they meet when they overlap on both axes
			return Math.Min(a[0], b[0]) <= Math.Max(c[0], d[0]) && Math.Min(c[0], d[0]) <= Math.Max(a[0], b[0])
				&& Math.Min(a[1], b[1]) <= Math.Max(c[1], d[1]) && Math.Min(c[1], d[1]) <= Math.Max(a[1], b[1]);
		}
		return o1 * o2 <= 0f && orient(c, d, a) * orient(c, d, b) <= 0f;
	}

	private static bool pointInTriangle(float[] p, float[][] t) {
		float a = orient(t[0], t[1], p);
		float b = orient(t[1], t[2], p);
		float c = orient(t[2], t[0], p);
		return (a >= 0f && b >= 0f && c >= 0f) || (a <= 0f && b <= 0f && c <= 0f);
	}

	private static int largestAxis(float[] d) {
		float x = Math.Abs(d[0]);
		float y = Math.Abs(d[1]);
		float z = Math.Abs(d[2]);
		if (x >= y && x >= z) {
			return 0;
		}
		return y >= z ? 1 : 2;
	}

	private static float snapToZero(float d) {
		return Math.Abs(d) < EPSILON ? 0f : d;
	}

	private static float[] sub(float[] a, float[] b) {
		return new float[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
	}

	private static float dot(float[] a, float[] b) {
		return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
	}

	private static float[] cross(float[] a, float[] b) {
		return new float[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
	}

	private static void set(float[] target, float[] source) {
		target[0] = source[0];
		target[1] = source[1];
		target[2] = source[2];
	}
}
