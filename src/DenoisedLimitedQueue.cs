/*
 * Averages the queued values that lie within maxDeviation of median() and skips the rest as noise;
 * when count() is 0 it gives 0.
 */
using System;

public class DenoisedLimitedQueue : LimitedQueue<float> {
	public float maxDeviation;

	public DenoisedLimitedQueue(float maxDeviation, int capacity) : base(capacity) {
		this.maxDeviation = maxDeviation;
	}

	public float getDenoised() {
		if(count() == 0)
			return 0;
		float m = median();
		float sum = 0;
		int n = 0;
		foreach(float v in this) {
			if(Math.Abs(v - m) <= maxDeviation) {
				sum += v;
				n++;
			}
		}
		return sum / n;
	}
}
