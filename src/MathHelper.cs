using UnityEngine;

public static class MathHelper {
	/// <summary>
	/// Maps x from a..b linearly onto c..d, clamped to c..d; at or beyond either end it gives
	/// exactly c or d (c may be greater than d).
	/// </summary>
	public static float mapIntoRange(float x, float a, float b, float c, float d) {
		float t = (x - a) / (b - a);
		if(t <= 0)
			return c;
		if(t >= 1)
			return d;
		return c + (d - c) * t;
	}

	/// <summary>
	/// Distance of point from the infinite line through origin along direction.
	/// </summary>
	public static float calculateLinePointMinDistance(Vector3 origin, Vector3 direction, Vector3 point) {
		return Vector3.Cross(direction.normalized, point - origin).magnitude;
	}

	public static Vector3 projectOntoPlane(Vector3 vector, Vector3 normal) {
		Vector3 n = normal.normalized;
		return vector - n * Vector3.Dot(vector, n);
	}

	public static Vector3 projectOntoPlane(Vector3 point, Vector3 pointOnPlane, Vector3 normal) {
		return pointOnPlane + projectOntoPlane(point - pointOnPlane, normal);
	}

	public static Vector3 getOrthogonalUnitVector(Vector3 vector) {
		Vector3 n = vector.normalized;
		// Crossing with the axis least parallel to the vector keeps the result well defined.
		Vector3 axis = Mathf.Abs(n.x) < 0.9f ? Vector3.right : Vector3.up;
		return Vector3.Cross(n, axis).normalized;
	}

	public static Vector3 getRandomOrthogonalUnitVector(Vector3 vector) {
		return rotateVectorAroundAxis(getOrthogonalUnitVector(vector), vector, RandomHelper.next(0, 360));
	}

	public static Vector3 rotateVectorAroundAxis(Vector3 vector, Vector3 axis, float degrees) {
		return Quaternion.AngleAxis(degrees, axis) * vector;
	}
}
