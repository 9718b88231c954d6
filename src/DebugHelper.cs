using UnityEngine;

public static class DebugHelper {
	public static void assert(bool condition, string message) {
		if (!condition) {
			Debug.LogError("assertion failed: " + message);
		}
	}

	/// <summary>
	/// Draws an octahedron of the given radius around center, shown for one frame.
	/// </summary>
	public static void drawDiamond(Vector3 center, float size, Color color) {
		Vector3[] ring = {
			center + Vector3.right * size,
			center + Vector3.forward * size,
			center - Vector3.right * size,
			center - Vector3.forward * size
		};
		Vector3 top = center + Vector3.up * size;
		Vector3 bottom = center - Vector3.up * size;
		for (int i = 0; i < 4; i++) {
			Debug.DrawLine(ring[i], ring[(i + 1) % 4], color);
			Debug.DrawLine(ring[i], top, color);
			Debug.DrawLine(ring[i], bottom, color);
		}
	}
}
