using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A polyline through world points, measured by length along it from the first point.
/// </summary>
public class Path {
	List<Vector3> points;
	// lengths[i] is the length along the path up to points[i].
	List<float> lengths = new List<float>();

	public float length { get { return lengths[lengths.Count - 1]; } }

	public Path(List<Vector3> points) {
		this.points = new List<Vector3>(points);
		float sum = 0;
		for(int i = 0; i < this.points.Count; i++) {
			if(i > 0)
				sum += (this.points[i] - this.points[i - 1]).magnitude;
			lengths.Add(sum);
		}
	}

	public Vector3 getEnd() {
		return points[points.Count - 1];
	}

	public Vector3 getPointAtLength(float l) {
		l = Mathf.Clamp(l, 0, length);
		int i = segmentAtLength(l);
		float segmentLength = lengths[i + 1] - lengths[i];
		return Vector3.Lerp(points[i], points[i + 1], (l - lengths[i]) / segmentLength);
	}

	/// <summary>
	/// The unit direction of the segment at l; at a node, the segment leaving it.
	/// </summary>
	public Vector3 getDirectionAtLength(float l) {
		int i = segmentAtLength(l);
		return (points[i + 1] - points[i]).normalized;
	}

	public float getLengthOfNearestPointFromPath(Vector3 position) {
		float bestLength = 0;
		float bestSqDistance = (position - points[0]).sqrMagnitude;
		for(int i = 0; i + 1 < points.Count; i++) {
			Vector3 segment = points[i + 1] - points[i];
			float segmentLength = lengths[i + 1] - lengths[i];
			float t = Mathf.Clamp01(Vector3.Dot(position - points[i], segment) / (segmentLength * segmentLength));
			float sqDistance = (position - (points[i] + segment * t)).sqrMagnitude;
			if(sqDistance < bestSqDistance) {
				bestSqDistance = sqDistance;
				bestLength = lengths[i] + segmentLength * t;
			}
		}
		return bestLength;
	}

	int segmentAtLength(float l) {
		for(int i = 0; i + 2 < points.Count; i++) {
			if(l < lengths[i + 1])
				return i;
		}
		return points.Count - 2;
	}
}
