// Small replacement for the tween library that the scripts use: one tween of a target's properties.
using System;
using System.Collections.Generic;

public class Tween : AbstractTween {
	readonly object target;
	readonly EaseType easeType;
	readonly List<Func<object, Action<float>>> properties;
	List<Action<float>> setters;

	public Tween(object target, float duration, TweenConfig config) {
		this.target = target;
		this.duration = duration;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		properties = config.properties;
		setOnCompleteHandler(config.onCompleteHandler);
	}

	internal override void apply(float time) {
		if ((UnityEngine.Object)target == null) {
			destroy();
			return;
		}
		if (setters == null)
			setters = properties.ConvertAll(property => property(target));
		float f = time / duration;
		// Only EaseInOutQuart is eased here; the library applies each ease type's own curve.
		if (easeType == EaseType.EaseInOutQuart)
			f = f < 0.5f ? 8 * f * f * f * f : 1 - 8 * (1 - f) * (1 - f) * (1 - f) * (1 - f);
		foreach (var setter in setters)
			setter(f);
	}
}
