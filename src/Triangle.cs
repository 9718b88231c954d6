using UnityEngine;

/// <summary>
/// A triangle in space with a uv per corner; the mesh cutter's working unit, changed in place.
/// </summary>
public class Triangle {
    public Vector3[] v = new Vector3[3];
    public Vector2[] uv = new Vector2[3];

    public Triangle(Vector3 v0, Vector3 v1, Vector3 v2) : this(v0, v1, v2, Vector2.zero, Vector2.zero, Vector2.zero) {
    }

    public Triangle(Vector3 v0, Vector3 v1, Vector3 v2, Vector2 uv0, Vector2 uv1, Vector2 uv2) {
        v[0] = v0;
        v[1] = v1;
        v[2] = v2;
        uv[0] = uv0;
        uv[1] = uv1;
        uv[2] = uv2;
    }

    public Triangle copy() {
        return new Triangle(v[0], v[1], v[2], uv[0], uv[1], uv[2]);
    }

    public float area() {
        return Vector3.Cross(v[1] - v[0], v[2] - v[0]).magnitude * 0.5f;
    }

    public Vector3 calculateCenter() {
        return (v[0] + v[1] + v[2]) / 3f;
    }

    /// <summary>
    /// The uv at a point of the triangle, the corners' uvs weighted by the point's barycentric
    /// coordinates (a point off the plane is taken as its projection).
    /// </summary>
    public Vector2 calculateInsideUV(Vector3 point) {
        Vector3 e1 = v[1] - v[0];
        Vector3 e2 = v[2] - v[0];
        Vector3 p = point - v[0];
        float d11 = Vector3.Dot(e1, e1);
        float d12 = Vector3.Dot(e1, e2);
        float d22 = Vector3.Dot(e2, e2);
        float dp1 = Vector3.Dot(p, e1);
        float dp2 = Vector3.Dot(p, e2);
        float denom = d11 * d22 - d12 * d12;
        float w1 = (d22 * dp1 - d12 * dp2) / denom;
        float w2 = (d11 * dp2 - d12 * dp1) / denom;
        float w0 = 1f - w1 - w2;
        return uv[0] * w0 + uv[1] * w1 + uv[2] * w2;
    }

    public void translate(Vector3 translation) {
        for (int i = 0; i < 3; i++) {
            v[i] += translation;
        }
    }
}
