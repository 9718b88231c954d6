using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MeshCutter
///
/// Cross section cutting algotrithm
///
/// 1. Slicing plane makes an intersection loop over the slicing mesh, calculated using the Möller algorithm
/// 2. The slicing plane makes an intersection loop over the object mesh, calculated using the Möller algorithm as well.
///   However, it will not immediately destroy triangles which are intersected instead the algorithm will build up an edge
///   which can later be used to generate a a loop to cut off the object.
/// 3. Next build a vertex graph to generate loop ordered vertex list.
/// 4. All untouched triangles are placed into a list A if they are obeying the plan normal and side, those on the plane's side
///   and the backside of the normal are placed into list B
/// 5. All intersected triangles are cut and then also put into the same list A and B
/// 6. Calculate for each list A and B the convex object center using a simple area weighted center, this is not exactly as this would be,
///   numerically hard to calculate but is the closest approximation to the real center) which is now as good a center as the centroid
///   because we are always going to deal in this context with complex objects we need to combine the points of all intersected triangles
///   with the object center to "rebuild" a convex shape, which then does not force us to calculate a complex intersection hull or involve the object
///   mesh when creating the cut mesh. step 6 ensures that all cut edge normals are facing the correct direction.
/// 7. Generate a cap facing the normals of the cutting plane normal, add it to object A and B and add the same triangles with reverse
///   winding order into their counterpart lists to make it possible to simulate a twosided shape
/// </summary>
public class MeshCutter {

    /// <summary>
    /// Segment between two world-space points, used for the pieces of the cut line.
    /// </summary>
    private class Edge {
        public Vector3 a;
        public Vector3 b;

        public Edge(Vector3 a, Vector3 b) {
            this.a = a;
            this.b = b;
        }

        public float length() {
            return (a - b).magnitude;
        }
    }

    /// <summary>
    /// EdgeConnector
    /// 
    /// A simple Edge <-> Vertex Graph which takes a list of Edges (where the referenced container is of type A)
    /// and arranges all vertices into a list so that they are ordered (clockwise or counter clockwise)
    /// </summary>
    private class EdgeConnector {
        /// <summary>
        /// minDistance is kept as the shortest edge seen so far and sets the tolerance for joining
        /// edge ends.
        /// </summary>
        private List<Edge> edges = new List<Edge>();
        private float minDistance = float.MaxValue;

        public EdgeConnector() {
        }

        public void addEdge(Edge e) {
            minDistance = Math.Min(minDistance, e.length());
            edges.Add(e);
        }

        /// <summary>
        /// Walks the edges as a chain from the first edge's start, appending each next endpoint; a
        /// closed loop of n edges yields n+1 points, the start point repeated at the end. No edges
        /// returns an empty list.
        /// </summary>
        public List<Vector3> generateConnectedAndSortedVertexList() {
            List<Vector3> sortedPoints = new List<Vector3>();
            // Two ends count as the same point when closer than half the shortest edge, so float
            // noise between neighbouring triangles still joins them while distinct cut points stay
            // apart.
            float joinTolerance = minDistance / 2f;
            if (edges.Count == 1) {
                sortedPoints.Add(edges[0].a);
                sortedPoints.Add(edges[0].b);
            }
            else if (edges.Count > 1) {
                Vector3 start = edges[0].a;
                edges.RemoveAt(0);
                sortedPoints.Add(start);
                while (edges.Count > 0) {
                    start = removeConnectedEdgeAndGiveNextPoint(start, joinTolerance);
                    sortedPoints.Add(start);
                }
            }
            return sortedPoints;
        }

        /// <summary>
        /// Removes the first edge with either end within equalMinDist of p and returns its other
        /// end. Removing inside the foreach is fine only because the method returns right away.
        /// Throws when no edge touches p.
        /// </summary>
        private Vector3 removeConnectedEdgeAndGiveNextPoint(Vector3 p, float equalMinDist) {
            foreach (Edge e in edges) {
                Vector3 a = e.a - p;
                float aa = a.magnitude;
                if (aa < equalMinDist) {
                    edges.Remove(e);
                    return e.b;
                }

                Vector3 b = e.b - p;
                float bb = b.magnitude;
                if (bb < equalMinDist) {
                    edges.Remove(e);
                    return e.a;
                }
            }
            throw new Exception("unconnected edge list? " + equalMinDist);
        }

    }

    /// <summary>
    /// use this to retrieve vertices of objects
    /// </summary>
    public delegate void ActionTriangle(Vector3 v0, Vector3 v1, Vector3 v2, int i0, int i1, int i2, Vector2 uv0, Vector2 uv1, Vector2 uv2);

    /// <summary>
    /// use this to retrieve vertices of objects as well as the intersection 
    /// </summary>
    public delegate void ActionTriangleWithIntersection(Vector3 v0, Vector3 v1, Vector3 v2, int i0, int i1, int i2,
        Vector2 uv0, Vector2 uv1, Vector2 uv2, MeshGeometryHelper.TriangleIntersection intersection);

	public MeshCutter() {
    }

    /// <summary>
    /// Builds a flat mesh with three vertices per triangle and none shared, so each face gets its
    /// own normals from RecalculateNormals. Points are taken from world space back into
    /// listTransform's local space.
    /// </summary>
    public static Mesh convertTriangleListToMesh(Transform listTransform, List<Triangle> triangles) {
        Mesh m = new Mesh();
        List<Vector3> v = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> tris = new List<int>();
        int count = 0;
        foreach (Triangle t in triangles) {
            v.Add(listTransform.InverseTransformPoint(t.v[0]));
            v.Add(listTransform.InverseTransformPoint(t.v[1]));
            v.Add(listTransform.InverseTransformPoint(t.v[2]));
            uv.Add(t.uv[0]);
            uv.Add(t.uv[1]);
            uv.Add(t.uv[2]);
            tris.Add(count);
            tris.Add(count+1);
            tris.Add(count+2);
            count += 3;
        }
        m.vertices = v.ToArray();
        m.uv = uv.ToArray();
        m.triangles = tris.ToArray();
        m.RecalculateBounds();
        m.RecalculateNormals();
        return m;
    }

    /// <summary>
    /// this is a light version of the cutMesh function, which lacks many features such as uv mappping.... etc...
    /// </summary>
    public static void calculateCut(Mesh objMesh, Transform objTransform, Mesh cutMesh, Transform cutTransform, ActionTriangle outsideCutCallback,
        ActionTriangleWithIntersection insideCutCallback) {
        // iterate over each triangle in the mesh
        MeshGeometryHelper.visitTrianglesInWorldSpace(objTransform, objMesh, new MeshGeometryHelper.ActionTriangleWithUV(
            (Vector3 u0, Vector3 u1, Vector3 u2, int ui0, int ui1, int ui2, Vector2 uuv0, Vector2 uuv1, Vector2 uuv2) => {
                // Stays true once set, so later hits on the same object triangle are ignored.
                bool intersected = false;
                // for each triangle calculate the intersection with cutMesh
                MeshGeometryHelper.visitTrianglesInWorldSpace(cutTransform, cutMesh, new MeshGeometryHelper.ActionTriangleWithUV(
                    (Vector3 v0, Vector3 v1, Vector3 v2, int vi0, int vi1, int vi2, Vector2 vuv0, Vector2 vuv1, Vector2 vuv2) => {
                        Vector3[] a = new Vector3[3];
                        Vector3[] b = new Vector3[3];
                        a[0] = v0;
                        a[1] = v1;
                        a[2] = v2;
                        b[0] = u0;
                        b[1] = u1;
                        b[2] = u2;

                        MeshGeometryHelper.TriangleIntersection result = MeshGeometryHelper.calculateTriangleIntersection(a, b);
                        if (!intersected && result.intersect) {
                            insideCutCallback(u0, u1, u2, ui0, ui1, ui2, uuv0, uuv1, uuv2, result);
                            intersected = true;
                        }
                    }));
                // no intersection, triangle is not touched by the cut obj
                if (!intersected){
                    outsideCutCallback(u0, u1, u2, ui0, ui1, ui2, uuv0, uuv1, uuv2);
                }
            }));
    }

    /// <summary>
    /// Half the box diagonal: for extents (1,2,2) this gives 3. Extents are in mesh space, so
    /// object scale is not applied.
    /// </summary>
    private static float calculateEnclosingAABBRadius(Bounds bounds) {
        return bounds.extents.magnitude;
    }

    public static bool isPointOnPlaneSide(Vector3 point, Vector3 pointOnSlicePlane, Vector3 slicePlaneNormal) {
        // A point lying exactly on the plane (d == 0) counts as off side.
        float d = Vector3.Dot(point - pointOnSlicePlane, slicePlaneNormal);
        return d > 0f;
    }

    /// <summary>
    /// Vertices within 1e-6 of the plane are not counted. A triangle lying wholly in the plane has
    /// both counts at 0 and goes to the off side (false).
    /// </summary>
    public static bool isTriangleOnPlaneSide(Triangle triangle, Vector3 pointOnSlicePlane, Vector3 slicePlaneNormal) {
        int onSide = 0;
        int offSide = 0;
        float threshold = 0.000001f;
        for (int f = 0; f < 3; f++) {
            float d = Vector3.Dot(triangle.v[f] - pointOnSlicePlane, slicePlaneNormal);
            if (Math.Abs(d) > threshold) {
                if (d > 0f) {
                    onSide++;
                }
                else {
                    offSide++;
                }
            }
        }
        DebugHelper.assert(!(onSide > 0 && offSide > 0), "overlapping triangle");
        return onSide > offSide;
    }

    /// <summary>
    /// Struct to hold information about a cut
    /// </summary>
    public struct PlaneCut {
        private Mesh objLeft;
        private Mesh cutLeft;
        private Mesh objRight;
        private Mesh cutRight;
        private List<Vector3> cutLine;	// corresponds to the to be generated new vertices from the cap
    }

    /// <summary>
    /// Receive a list of triangles describing the object, and triangles describing the cut object
    /// and return up to 2 resulting meshes 
    /// </summary>
    public class Cut {
        public List<Triangle> objA = new List<Triangle>();
        public List<Triangle> objB = new List<Triangle>();
        public List<Vector3> cutLine = new List<Vector3>();
    }

    private class CutInformation{
        public List<Triangle> nonIntersections;
        public List<Tuple<Triangle, MeshGeometryHelper.TriangleIntersection>> intersections;

        public CutInformation() {
            nonIntersections = new List<Triangle>();
            intersections = new List<Tuple<Triangle, MeshGeometryHelper.TriangleIntersection>>();
        }
    }

    /// <summary>
    /// Returns null when the plane misses the mesh. Otherwise objA holds the triangles on the
    /// normal's positive side and objB the rest, both in world space, each closed with a fan cap
    /// over the cut loop.
    /// </summary>
    public static Cut cutMeshByPlane(Mesh objMesh, Transform objTransform, Vector3 pointOnSlicePlane, Vector3 slicePlaneNormal) {
        // construct three vertices to define the cut plane
        Vector3 A;
        Vector3 B;
        Vector3 C;

        // calculate the planes center
        Vector3 planeCenter = objTransform.TransformPoint(objMesh.bounds.center);
        // create three vertices of a plane located on the slicing plane
        Vector3 planeCenterOnCutPlane = MathHelper.projectOntoPlane(planeCenter, pointOnSlicePlane, slicePlaneNormal);
		// The plane triangle has to reach past the whole object so that each crossing triangle is
		// found, but it stays finite. The radius is taken in world space, so it grows with the scale.
		float r = (objTransform.TransformPoint(objMesh.bounds.max) - planeCenter).magnitude;
        r *= 2f;	// slicing plane should be to big, we are not using InfinitePlanes because we want to cut only a part of an object
                    // and not all objects which might end up in the same plane. Clipping makes this unfortunatelly neccessary

        float R = 6 * r;
        float h = (float)(Math.Sqrt(3) * r);
        float H = (float)(Math.Sqrt(3) / 3) * R;
        Vector3 w = MathHelper.getOrthogonalUnitVector(slicePlaneNormal) * h;
        var v = Vector3.Cross(slicePlaneNormal, w);
        Vector3 q = v.normalized * R * 0.5f;
        A = planeCenterOnCutPlane + w + q;
        B = planeCenterOnCutPlane + w - q;
        C = planeCenterOnCutPlane - w.normalized * H;

        // basically here we are constructing a mesh from triangles in 3d space using A,B,C
        // this way we will be working only with those types of triangles
        // but honestly this comes with the benefit that we can use a lot of visitor
        // patterns to test the intersection
        // this means that the function might iterate over an lot of triangles without any sense/purpose

        CutInformation cutInfo = new CutInformation();

        Mesh cut = new Mesh();
        cut.Clear();
        cut.vertices = new Vector3[] { A, B, C };
        cut.triangles = new int[] { 0, 1, 2 };
        cut.uv = new Vector2[] { Vector2.up, Vector2.up, Vector2.up };

        // Only its identity transform is needed, so the plane's points are read as world space.
        // Destroy is deferred, so the object lasts until the end of the frame.
        GameObject cutObj = new GameObject();
        calculateCut(objMesh, objTransform, cut, cutObj.transform, new ActionTriangle(
                (Vector3 v0, Vector3 v1, Vector3 v2, int vi0, int vi1, int vi2, Vector2 uv0, Vector2 uv1, Vector2 uv2) => {
                    cutInfo.nonIntersections.Add(new Triangle(v0, v1, v2, uv0, uv1, uv2));
                }),
            new ActionTriangleWithIntersection(
                (Vector3 v0, Vector3 v1, Vector3 v2, int vi0, int vi1, int vi2, Vector2 uv0, Vector2 uv1, Vector2 uv2, MeshGeometryHelper.TriangleIntersection intersection) => {
                    cutInfo.intersections.Add(new Tuple<Triangle, MeshGeometryHelper.TriangleIntersection>(new Triangle(v0, v1, v2, uv0, uv1, uv2),intersection));
                })
        );
        // delete cut obj
        UnityEngine.Object.Destroy(cutObj);
        UnityEngine.Object.Destroy(cut);

        if (cutInfo.intersections.Count == 0) {
            return null;
        }

        // list which contains all triangles which was originally located on the object mesh shape and not the cut shape, after its generation its split in
        // onSide and offSite
        Cut resultCut = new Cut();

        foreach (Triangle t in cutInfo.nonIntersections) {
            // we can directly determine the side
            if (isTriangleOnPlaneSide(t, pointOnSlicePlane, slicePlaneNormal)) {
                // Copied so the patching below cannot reorder the vertices of triangles held in
                // cutInfo.
                resultCut.objA.Add(t.copy());
            }
            else {
                resultCut.objB.Add(t.copy());
            }
        }

        EdgeConnector connector = new EdgeConnector();
        foreach (Tuple<Triangle, MeshGeometryHelper.TriangleIntersection> pair in cutInfo.intersections) {
            Triangle t = pair.Item1;
            MeshGeometryHelper.TriangleIntersection intersection = pair.Item2;
            connector.addEdge(new Edge(intersection.intersectionLineStart, intersection.intersectionLineEnd));
            List<Triangle> tris = MeshGeometryHelper.cutTriangle(t, intersection.intersectionLineStart, intersection.intersectionLineEnd);
            // cutTriangle always returns three triangles; the check catches a split that did not
            // work out.
            DebugHelper.assert(tris.Count == 3, "broken tri cut");
            // triangle should have been cut into 3 triangles here,
            foreach (Triangle tri in tris) {
                if (isTriangleOnPlaneSide(tri, pointOnSlicePlane, slicePlaneNormal)) {
                    resultCut.objA.Add(tri);
                }
                else {
                    resultCut.objB.Add(tri);
                }
            }
       }

        // check winding order and patch if necessary
        // anything has to be convex at this point
        const bool usePatching = true;

        Vector3 objACenter;
        Vector3 objBCenter;

        // Each half needs its own centre because winding is set by facing away from that centre.
        // Because of this, the halves are treated as convex.
        objACenter = MeshGeometryHelper.calculateConvexBaryCenter(resultCut.objA);
        objBCenter = MeshGeometryHelper.calculateConvexBaryCenter(resultCut.objB);

        foreach (Triangle t in resultCut.objA) {
            if (usePatching) {
                MeshGeometryHelper.patchTriangleToEnsureVertexWindingWithCenter(t, objACenter);
            }
        }
        foreach (Triangle t in resultCut.objB) {
            if (usePatching) {
                MeshGeometryHelper.patchTriangleToEnsureVertexWindingWithCenter(t, objBCenter);
            }
        }


        List<Vector3> cutEdgePoints = connector.generateConnectedAndSortedVertexList();
        resultCut.cutLine.AddRange(cutEdgePoints);	// for later creation of the cut mesh cap

        // reminder: point order is so that the normal points inside
        // direct the normals towards the backside
        // generate new triangles from the edge points

        // calculate convex object inside pts
        Vector3 center = Vector3.zero;
        foreach(Vector3 p in cutEdgePoints) {
            center += p;
        }
        // Divides by zero when the loop is empty, but at least one intersection is certain here,
        // so there are at least two points.
        center /= cutEdgePoints.Count;

        int count = cutEdgePoints.Count;
        // Fan from the loop's average point. Index (i+1) % count closes the loop. Where the last
        // point repeats the first, that step gives a zero-area triangle.
        for (int i = 0; i < count; i++) {
            Vector3 p0 = cutEdgePoints[i];
            Vector3 p1 = cutEdgePoints[(i + 1) % count];
            Triangle triangle = new Triangle(p0, p1, center);
            // The same cap triangle goes into both halves and is then wound toward each half's own
            // centre, so each side ends up facing outward.
            Triangle otherTri = triangle.copy();
            if (usePatching) {
                MeshGeometryHelper.patchTriangleToEnsureVertexWindingWithCenter(triangle, objACenter);
            }
            resultCut.objA.Add(triangle);

            if (usePatching) {
                MeshGeometryHelper.patchTriangleToEnsureVertexWindingWithCenter(otherTri, objBCenter);
            }
            resultCut.objB.Add(otherTri);
        }

        return resultCut;
    }

    public static GameObject planeCutObject(GameObject obj, GameObject slincingPlane) {

        return null;
    }
}
