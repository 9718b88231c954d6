// Small replacement for the tween library that the scripts use: a flow playing its tweens from their own start times, overlapping.
public class TweenFlow : AbstractTweenCollection {
	public TweenFlow setIterations(int iterations) {
		this.iterations = iterations;
		return this;
	}

	public TweenFlow insert(float startTime, AbstractTween tween) {
		add(startTime, tween);
		return this;
	}
}
