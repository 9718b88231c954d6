using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mesh geometry helper.
/// 
/// A few mesh visitor functions to walk over triangles in a mesh as well as a C# port of the
/// Möller algorithm to calculate triangle triangle intersections.
/// 
/// Also has a few functions to cut triangles and also calculate convex shape centers as well as
/// convex volumes.
/// </summary>
public static class MeshGeometryHelper {
    
    private struct Vector3WithUV {
        public Vector3 v;
        public Vector3 uv;

        public Vector3WithUV(Vector3 v, Vector3 uv) {
            this.v = v;
            this.uv = uv;
        }
    }

    /// <summary>
    /// Counts how many triangles a ray straight up crosses: odd means inside. A ray grazing an edge
    /// or vertex shared by two triangles can be counted twice.
    /// </summary>
    public static bool isPointInsideMesh(Vector3 point, Transform transform, Mesh mesh) {
        int triangleHitCount = 0;
        Vector3 rayOrig = point;
        Vector3 rayDir = Vector3.up;
        visitTrianglesInWorldSpace(transform, mesh, new ActionTriangle(
                (Vector3 v0, Vector3 v1, Vector3 v2, int i0, int i1, int i2) => {
                    if (IntersectionHelper.intersect_triangle(rayOrig, rayDir, v0, v1, v2)) {
                        triangleHitCount++;
                    }
                }));
        return !(triangleHitCount % 2 == 0);
    }

    /// <summary>
    /// A triangle visitor to iterate over all triangles of a mesh returning only the specified data as callback
    /// </summary>
    public delegate void ActionTriangle(Vector3 v0, Vector3 v1, Vector3 v2, int i0, int i1, int i2);

    /// <summary>
    /// The triangle visitor includes uv coords
    /// </summary>
    public delegate void ActionTriangleWithUV(Vector3 v0, Vector3 v1, Vector3 v2, int i0, int i1, int i2,
        Vector2 uv0, Vector2 uv1, Vector2 uv2);

    /// <summary>
    /// Visit each triangle in a mesh by using vertex indices, the action is called for each triangle in mesh space.
    /// </summary>
    public static void visitTrianglesInMeshSpace(Mesh mesh, ActionTriangleWithUV callback) {
        // Any trailing indices that do not make a whole triangle are skipped. mesh.triangles,
        // vertices and uv are read again on each use; in Unity each read returns a new array copy.
        // The mesh must have one uv per vertex, or indexing uv throws.
        for (int i = 0, e = mesh.triangles.Length; i + 3 <= e; i += 3){
            int i0 = mesh.triangles[i];
            int i1 = mesh.triangles[i + 1];
            int i2 = mesh.triangles[i + 2];
            callback(mesh.vertices[i0], mesh.vertices[i1], mesh.vertices[i2], i0, i1, i2, mesh.uv[i0], mesh.uv[i1], mesh.uv[i2]);
        }
    }

    /// <summary>
    /// Visit each triangle in a mesh by using vertex indices, the action is called for each triangle in mesh space.
    /// </summary>
    public static void visitTrianglesInMeshSpace(Mesh mesh, ActionTriangle callback) {
        for (int i = 0, e = mesh.triangles.Length; i + 3 <= e; i += 3) {
            int i0 = mesh.triangles[i];
            int i1 = mesh.triangles[i + 1];
            int i2 = mesh.triangles[i + 2];
            callback(mesh.vertices[i0], mesh.vertices[i1], mesh.vertices[i2], i0, i1, i2);
        }
    }

    /// <summary>
    /// Visit each triangle in a mesh by using vertex indices, the action is in world space.
    /// </summary>
    public static void visitTrianglesInWorldSpace(Transform transform, Mesh mesh, ActionTriangleWithUV callback) {
        // Only the positions are transformed; the indices and uvs are passed on as they are.
        visitTrianglesInMeshSpace(mesh, new ActionTriangleWithUV((v0, v1, v2, i0, i1, i2, uv0, uv1, uv2) => {
            callback(transform.TransformPoint(v0), transform.TransformPoint(v1), transform.TransformPoint(v2), i0, i1, i2, uv0, uv1, uv2);
        }));
    }

    public static void visitTrianglesInWorldSpace(Transform transform, Mesh mesh, ActionTriangle callback) {
        visitTrianglesInMeshSpace(mesh, new ActionTriangle((v0, v1, v2, i0, i1, i2) => {
            callback(transform.TransformPoint(v0), transform.TransformPoint(v1), transform.TransformPoint(v2), i0, i1, i2);
        }));
    }
    
    /// <summary>
    /// Returns the point on the line where the two planes meet that lies in the span of the two
    /// normals. Parallel normals give a zero denominator. If the normals do not have unit length,
    /// d1 and d2 do not fit the normalised u and v.
    /// </summary>
    private static Vector3 findAnyPointOnIntersectingPlanes(Vector3 N1, float d1, Vector3 N2, float d2) {
        Vector3 u = N1.normalized;
        Vector3 v = N2.normalized;

        float u_dot_v = Vector3.Dot(u, v);
        float u_dot_u = Vector3.Dot(u, u);
        float v_dot_v = Vector3.Dot(v, v);

        float denominator = u_dot_u * v_dot_v - u_dot_v * u_dot_v;
        float factor1 = (d1 * v_dot_v - d2 * u_dot_v) / denominator;
        float factor2 = (d2 * u_dot_u - d1 * u_dot_v) / denominator;

        return factor1 * u + factor2 * v;
    }

    public struct TriangleIntersection {
        public bool intersect;
        public Vector3 intersectionLineStart;
        public Vector3 intersectionLineEnd;
    }

    /// <summary>
    /// Check if 2 triangles in world space are intersecting and return intersection line start and end in
    /// world space. 
    /// The algorithm works on simple vector arrays with x, y and z components per Vector3 because the
    /// original algorithm was written in C and expects linear float arrays. The Vector3 arrays hold 3 Vector3 elements
    /// each. This function is a wrapper around tri_tri_intersect_with_isectline.
    /// </summary>
    public static TriangleIntersection calculateTriangleIntersection(Vector3[] t1, Vector3[] t2) {

        TriangleIntersection result = new TriangleIntersection();

        int coplanar = 0;
        int result_int = 0;
        float[] isectpt1 = new float[3];
        float[] isectpt2 = new float[3];
        float[] v0 = new float[3];
        float[] v1 = new float[3];
        float[] v2 = new float[3];
        float[] u0 = new float[3];
        float[] u1 = new float[3];
        float[] u2 = new float[3];

        v0[0] = t1[0].x;
        v0[1] = t1[0].y;
        v0[2] = t1[0].z;
        v1[0] = t1[1].x;
        v1[1] = t1[1].y;
        v1[2] = t1[1].z;
        v2[0] = t1[2].x;
        v2[1] = t1[2].y;
        v2[2] = t1[2].z;

        u0[0] = t2[0].x;
        u0[1] = t2[0].y;
        u0[2] = t2[0].z;
        u1[0] = t2[1].x;
        u1[1] = t2[1].y;
        u1[2] = t2[1].z;
        u2[0] = t2[2].x;
        u2[1] = t2[2].y;
        u2[2] = t2[2].z;

        // isectpt1/isectpt2 are only filled in when the triangles cross; otherwise the line ends
        // stay at zero and must not be used.
        result_int = TriTriIntersection.tri_tri_intersect_with_isectline(v0, v1, v2, u0, u1, u2, ref coplanar, ref isectpt1, ref isectpt2);
        result.intersect = result_int != 0;
        result.intersectionLineStart = new Vector3(isectpt1[0], isectpt1[1], isectpt1[2]);
        result.intersectionLineEnd = new Vector3(isectpt2[0], isectpt2[1], isectpt2[2]);

        return result;
    }

    /// <summary>
    /// Splits the triangle along the cut segment into one triangle on the lone vertex's side and
    /// two on the other side. The segment ends must lie on the triangle's edges, in world space.
    /// </summary>
    public static List<Triangle> cutTriangle(Triangle triangle, Vector3 cutLineStart, Vector3 cutLineEnd) {
        // we assume that everything is in world space
        // and not local to our intersected tri
        Vector3 v0 = triangle.v[0];
        Vector3 v1 = triangle.v[1];
        Vector3 v2 = triangle.v[2];

        Vector3 normalTri = Vector3.Cross(v0 - v1, v2 - v1);

        Vector3 cutLineMid = (cutLineStart + cutLineEnd) * 0.5f;
        // Normal of the line within the triangle's plane; the sign of the dot with it tells which
        // side of the cut line a vertex lies on.
        Vector3 cutAxis = Vector3.Cross(cutLineStart - cutLineMid, normalTri);

        List<Vector3WithUV> side1 = new List<Vector3WithUV>();
        List<Vector3WithUV> side2 = new List<Vector3WithUV>();

        // we calculate the points for our cut on object space, also note that we want to make use
        // of the same uv coords when we use them to generate a cap for our cut!
        Vector3 inside0uv = triangle.calculateInsideUV(cutLineStart);
        Vector3 inside1uv = triangle.calculateInsideUV(cutLineEnd);

        for (int v = 0; v < 3; v++) {
            float Dcut = Vector3.Dot(cutAxis, triangle.v[v] - cutLineMid);
            // A vertex lying exactly on the cut line is only logged and left out of both sides, so
            // the checks on side counts then fail.
            if (Dcut > 0)
                side1.Add(new Vector3WithUV(triangle.v[v], triangle.uv[v]));
            else if (Dcut < 0)
                side2.Add(new Vector3WithUV(triangle.v[v], triangle.uv[v]));
            else {
                Debug.LogError(Dcut);
            }

        }

        // is triangle on other side?
        if (side1.Count > 1) {
            Utils.swap<List<Vector3WithUV>>(ref side1, ref side2);
        }

        DebugHelper.assert(side1.Count == 1, "1 side");
        DebugHelper.assert(side2.Count == 2, "2 side");

        // we will return 3 triangles because the geometry should look like a single triangle getting split
        List<Triangle> result = new List<Triangle>();

        // here we want to make sure that the triangle we are going to add is also inside the triangle as well as "the hole should" also be on the "other" side
        // this makes sure that we are not accidentially going to have an outside triangle as well as an inside triangle
        // at the same time
       
        result.Add(new Triangle(cutLineStart, cutLineEnd, side1[0].v, inside0uv, inside1uv, side1[0].uv));

        // check if point order is correct
        float cutEndDistFromEdge = MathHelper.calculateLinePointMinDistance(side1[0].v, (side2[1].v - side1[0].v), cutLineEnd);
        // Orders side2 so that cutLineEnd lies on the edge from side1[0] to side2[1]. The last two
        // triangles then cover the four-sided piece without overlapping.
        if (cutEndDistFromEdge > 1e-06f) {
            // swap vertex
            Vector3WithUV temp = side2[0];
            side2[0] = side2[1];
            side2[1] = temp;
        }
        
        result.Add(new Triangle(cutLineStart, cutLineEnd, side2[1].v, inside0uv, inside1uv, side2[1].uv));
        result.Add(new Triangle(side2[1].v, side2[0].v, cutLineStart, side2[1].uv, side2[0].uv, inside0uv));

        return result;
    }

    /// <summary>
    /// Calculate a area weighted center of a given convex shape, described as a list of triangles describing
    /// the surface of this convex shape
    /// 
    /// http://math.stackexchange.com/questions/2242294/centroid-of-triangular-mesh-in-3d-space
    /// </summary>
    public static Vector3 calculateConvexBaryCenter(List<Triangle> triangles) {
        float baryArea = 0f;
        Vector3 center = Vector3.zero;
        foreach (Triangle t in triangles) {
            float area = t.area();
            baryArea += area;
            center += t.calculateCenter() * area;
        }
        center /= baryArea;
        DebugHelperDraw.addDrawCall(() => {
            DebugHelper.drawDiamond(center, 0.05f, Color.yellow);
        });
        return center;
    }

    public static void translateTriangles(List<Triangle> triangles, Vector3 translation) {
        foreach (Triangle t in triangles) {
            t.translate(translation);
        }
    }

    /// <summary>
    /// calculate the volume of a convex object described by a triangle list
    /// This is done by picking any center of triangles, tetrahedra are then constructed
    /// by using any vertice of a triangle plus the center. Their volumes
    /// are then summed as the final sum. Convexity is needed because on an
    /// concave shape this algorithm would return the outer volume and not just the
    /// shapes volume. This algorithm uses the area weighted triangle center as reference
    /// it should therefor be mostly accurate and return a numerically stable solution for the shapes
    /// real volume.
    /// </summary>
    public static float calculateConvexObjectVolume(List<Triangle> triangles) {
        if (triangles.Count == 0) {
            return 0f;
        }
        Vector3 center = calculateConvexBaryCenter(triangles);
        float volume = 0f;
        // Abs drops the winding, so each tetrahedron counts as positive; the sum is only the true
        // volume when the centre sees every face from inside, which is the convex case.
        foreach (Triangle t in triangles) {
            float Vtetra = Mathf.Abs(Vector3.Dot(	t.v[0] - center,
                                                Vector3.Cross(t.v[1] - center ,t.v[2] - center))) / 6f;
            volume += Vtetra;
        }
        return volume;
    }

    /// <summary>
    /// Calculate the volume of a convex object described by a Mesh and Transform we use a non
    /// weighted center around the objects mesh (not weighted around the area) here and sum up all tetrahedra
    /// </summary>
    public static float calculateConvexObjectVolume(Transform transform, Mesh mesh) {
        // The centre is a plain average over each triangle's corners, so a vertex shared by
        // several triangles counts more than once. An empty mesh divides by zero.
        float volume = 0f;

        Vector3 convexCenter = Vector3.zero;
        float count = 0f;
        visitTrianglesInWorldSpace(transform, mesh, new ActionTriangle((v0, v1, v2, i0, i1, i2) => {
            count += 3;
            convexCenter += v0;
            convexCenter += v1;
            convexCenter += v2;
        }));
        convexCenter /= (count);

        visitTrianglesInWorldSpace(transform, mesh, new ActionTriangle((v0, v1, v2, i0, i1, i2) => {
            float Vtetra = Mathf.Abs(Vector3.Dot(v0 - convexCenter, 
                Vector3.Cross(v1 - convexCenter, v2 - convexCenter))) / 6f;
            volume += Vtetra;
        }));
        return volume;
    }

    /// <summary>
    /// translate a mesh and its vertices into a polygon list, this is useful
    /// e.g. to precalculate slicing planes bounds boxes
    /// </summary>
    public static void addMeshIntoTriangleList(List<Triangle> triangles, Mesh m) {
        visitTrianglesInMeshSpace(m, new ActionTriangle((v0, v1, v2, i0, i1, i2) => {
            triangles.Add(new Triangle(v0, v1, v2));
        }));
	}


    /// <summary>
    /// Patch triangle winding, this patch pretty much swaps vertices in a triangle to make sure that the
    /// winding is always in the direction so that the normal is pointing outside, a convex center is needed for
    /// this to work, basically needed because lacking a central reference point it is impossible to determine
    /// where the outside of i.e. a sphere is.
    /// </summary>
    public static void patchTriangleToEnsureVertexWindingWithCenter(Triangle t, Vector3 convexObjCenter) {
        // Cross(v0-v1, v2-v0) points against Unity's clockwise front face, so vertices on its
        // positive side mean the visible face points inward.
        Vector3 normal = Vector3.Cross(t.v[0] - t.v[1], t.v[2] - t.v[0]).normalized;
        float[] dots = new float[3];
        for (int i = 0; i < 3; i++) {
            dots[i] = Vector3.Dot(t.v[i] - convexObjCenter, normal);
        }
        int onPosNormalSide = 0;
        int onNegNormalSide = 0;
        // With the 0.01 margin, a triangle whose plane passes within that distance of the centre
        // is left unchanged.
        float epsilon = 0.01f;
        for (int i = 0; i < 3; i++) {
            if (dots[i] > epsilon) {
                onPosNormalSide++;
            }
            if (dots[i] < -epsilon) {
                onNegNormalSide++;
            }
        }
        // Swapping v1 and v2 turns the winding around. Each uv goes with its vertex, so the
        // texture mapping stays the same.
        if (onPosNormalSide > onNegNormalSide) {
            // swap twice, end up with matching uvs
            Vector3 p = t.v[1];
            t.v[1] = t.v[2];
            t.v[2] = p;
            p = t.uv[1];
            t.uv[1] = t.uv[2];
            t.uv[2] = p;
        }
    }
    

}
