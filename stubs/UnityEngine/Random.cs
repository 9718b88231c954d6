// Stand-in for Unity's Random: the engine's global random numbers, here from System.Random.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		// 0..1, both ends included
		public static float value {
			get { return rng.Next(0, 16777217) / 16777216f; }
		}

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		public static int Range(int min, int max) {
			return max > min ? min + rng.Next(max - min) : min;
		}

		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
