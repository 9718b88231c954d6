// Small replacement for the tween library that the scripts use: a chain playing its tweens and delays one after another.
public class TweenChain : AbstractTweenCollection {
	float end;

	public TweenChain setIterations(int iterations) {
		this.iterations = iterations;
		return this;
	}

	public TweenChain appendDelay(float delay) {
		end += delay;
		if (duration < end)
			duration = end;
		return this;
	}

	public TweenChain append(AbstractTween tween) {
		add(end, tween);
		end += tween.totalDuration;
		return this;
	}
}
