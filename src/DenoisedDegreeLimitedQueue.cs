using System;

/// <summary>
/// Angles in degrees: the median is the value with the least summed angular distance to the
/// others, and the values within maxDeviation of it are averaged unwrapped around it, so 350 and
/// 10 give 0. The result lies in 0..360.
/// </summary>
public class DenoisedDegreeLimitedQueue : LimitedQueue<float> {
	public float maxDeviation;

	public DenoisedDegreeLimitedQueue(float maxDeviation, int capacity) : base(capacity) {
		this.maxDeviation = maxDeviation;
	}

	public float getDenoised() {
		if(count() == 0)
			return 0;
		float m = angularMedian();
		float sum = 0;
		int n = 0;
		foreach(float v in this) {
			float d = deltaAngle(m, v);
			if(Math.Abs(d) <= maxDeviation) {
				sum += d;
				n++;
			}
		}
		float result = (m + sum / n) % 360;
		if(result < 0)
			result += 360;
		return result;
	}

	float angularMedian() {
		float best = 0;
		float bestSum = float.MaxValue;
		foreach(float candidate in this) {
			float s = 0;
			foreach(float v in this)
				s += Math.Abs(deltaAngle(candidate, v));
			if(s < bestSum) {
				bestSum = s;
				best = candidate;
			}
		}
		return best;
	}

	/// <summary>
	/// The signed angle from a to b, in -180..180.
	/// </summary>
	static float deltaAngle(float a, float b) {
		float d = (b - a) % 360;
		if(d > 180)
			d -= 360;
		else if(d < -180)
			d += 360;
		return d;
	}
}
