/*
 * One shared System.Random gives floats from min toward max and picks random list elements; an
 * empty list throws.
 */
using System.Collections.Generic;

public static class RandomHelper {
	public static System.Random instance = new System.Random();

	public static float next(float min, float max) {
		return min + (float)instance.NextDouble() * (max - min);
	}

	public static T pickRandom<T>(List<T> list) {
		return list[instance.Next(list.Count)];
	}
}
