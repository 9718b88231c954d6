using System;

/// <summary>
/// Möller's triangle-triangle intersection test ("A Fast Triangle-Triangle Intersection Test",
/// 1997) in its form that also gives the intersection segment. Points are float[3] {x, y, z}.
/// </summary>
public static class TriTriIntersection {
    // Plane distances closer to zero than this count as on the plane.
    private const float EPSILON = 0.000001f;

    /// <summary>
    /// Returns 1 when the triangles V and U cross, isectpt1 and isectpt2 then getting the ends of
    /// the intersection segment, else 0. Triangles in one plane give 0, with coplanar set to 1.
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
            return 0;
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
