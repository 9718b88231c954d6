// Small replacement for the tween library that the scripts use: the base of tweens, chains and flows (time, iterations, looping, completion).
using System;

public abstract class AbstractTween {
	protected float duration;
	protected int iterations = 1;
	protected LoopType loopType = LoopType.RestartFromBeginning;
	Action<AbstractTween> onCompleteHandler;
	float elapsed;
	bool playing;
	internal bool started;

	public void play() {
		playing = true;
		Go.add(this);
	}

	public void pause() {
		playing = false;
	}

	public void destroy() {
		playing = false;
		Go.remove(this);
	}

	public void setOnCompleteHandler(Action<AbstractTween> onComplete) {
		onCompleteHandler = onComplete;
	}

	internal bool isPlaying {
		get { return playing; }
	}

	internal float totalDuration {
		get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; }
	}

	internal bool isComplete {
		get { return elapsed >= totalDuration; }
	}

	internal void advance(float deltaTime) {
		seek(elapsed + deltaTime);
	}

	// time runs over all iterations; each iteration applies 0..duration, backwards on the odd ones of PingPong and Yoyo
	internal void seek(float time) {
		float total = totalDuration;
		time = Math.Max(0, Math.Min(time, total));
		if (started && time == elapsed)
			return;
		bool wasComplete = started && elapsed >= total;
		if (started) {
			int oldIteration = iterationAt(elapsed);
			if (oldIteration != iterationAt(time))
				apply(localTime(oldIteration, time > elapsed ? float.MaxValue : 0));
		}
		started = true;
		elapsed = time;
		apply(localTime(iterationAt(time), time));
		if (!wasComplete && time >= total && onCompleteHandler != null)
			onCompleteHandler(this);
	}

	int iterationAt(float time) {
		int i = (int)(time / duration);
		return iterations < 0 ? i : Math.Min(i, iterations - 1);
	}

	float localTime(int iteration, float time) {
		float t = Math.Max(0, Math.Min(time - iteration * duration, duration));
		bool backwards = loopType != LoopType.RestartFromBeginning && iteration % 2 == 1;
		return backwards ? duration - t : t;
	}

	internal abstract void apply(float time);
}
