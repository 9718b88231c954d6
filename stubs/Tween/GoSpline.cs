// Small replacement for the tween library that the scripts use: a route read from a data file shipped with the stubs, followed as a polyline at even speed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class GoSpline {
	readonly List<Vector3> points = new List<Vector3>();
	readonly List<float> lengths = new List<float>();

	// one point a line, "x, y, z", in data/<name> beside the program
	public GoSpline(string name) {
		var file = System.IO.Path.Combine(AppContext.BaseDirectory, "data", name);
		foreach (var line in File.ReadAllLines(file)) {
			var xyz = line.Split(',');
			points.Add(new Vector3(parse(xyz[0]), parse(xyz[1]), parse(xyz[2])));
		}
		float length = 0;
		lengths.Add(0);
		for (int i = 1; i < points.Count; i++) {
			length += (points[i] - points[i - 1]).magnitude;
			lengths.Add(length);
		}
	}

	static float parse(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	internal Vector3 getPointOnPath(float t) {
		float total = lengths[lengths.Count - 1];
		float at = t * total;
		for (int i = 1; i < points.Count; i++) {
			if (at <= lengths[i]) {
				float segment = lengths[i] - lengths[i - 1];
				return Vector3.Lerp(points[i - 1], points[i], (at - lengths[i - 1]) / segment);
			}
		}
		return points[points.Count - 1];
	}
}
