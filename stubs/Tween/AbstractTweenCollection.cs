// Small replacement for the tween library that the scripts use: the common part of chains and flows, tweens placed at start times.
using System;
using System.Collections.Generic;

public abstract class AbstractTweenCollection : AbstractTween {
	readonly List<KeyValuePair<float, AbstractTween>> items = new List<KeyValuePair<float, AbstractTween>>();
	float lastTime;

	internal void add(float startTime, AbstractTween tween) {
		items.Add(new KeyValuePair<float, AbstractTween>(startTime, tween));
		duration = Math.Max(duration, startTime + tween.totalDuration);
	}

	internal override void apply(float time) {
		bool backwards = time < lastTime;
		lastTime = time;
		for (int n = 0; n < items.Count; n++) {
			var item = items[backwards ? items.Count - 1 - n : n];
			float childTime = Math.Max(0, Math.Min(time - item.Key, item.Value.totalDuration));
			if (!item.Value.started && childTime <= 0)
				continue;
			item.Value.seek(childTime);
		}
	}
}
