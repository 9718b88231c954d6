using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path placed in the scene: its nodes are world points, joined in order.
/// </summary>
public class VisualPath : MonoBehaviour {
	public List<Vector3> nodes = new List<Vector3>();

	public int nodeCount { get { return nodes.Count; } }

	public static void DrawPath(Vector3[] points, Color color) {
		Gizmos.color = color;
		for(int i = 0; i + 1 < points.Length; i++)
			Gizmos.DrawLine(points[i], points[i + 1]);
	}
}
