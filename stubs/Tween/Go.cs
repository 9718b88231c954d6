// Small replacement for the tween library that the scripts use: Go.to and the driver that advances live tweens each frame in scaled time.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour {
	static Go instance;
	readonly List<AbstractTween> tweens = new List<AbstractTween>();

	public static Tween to(object target, float duration, TweenConfig config) {
		var tween = new Tween(target, duration, config);
		tween.play();
		return tween;
	}

	static Go driver {
		get {
			if (instance == null) {
				var go = new GameObject("Go");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Go>();
			}
			return instance;
		}
	}

	internal static void add(AbstractTween tween) {
		if (!driver.tweens.Contains(tween))
			driver.tweens.Add(tween);
	}

	internal static void remove(AbstractTween tween) {
		instance.tweens.Remove(tween);
	}

	void Update() {
		foreach (var tween in tweens.ToArray()) {
			if (!tween.isPlaying)
				continue;
			tween.advance(Time.deltaTime);
			if (tween.isComplete)
				tweens.Remove(tween);
		}
	}
}
