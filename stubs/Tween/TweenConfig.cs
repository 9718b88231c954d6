// Small replacement for the tween library that the scripts use: the properties and options of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenConfig {
	// each property captures its start value when its tween first runs and returns the setter for an eased 0..1
	internal readonly List<Func<object, Action<float>>> properties = new List<Func<object, Action<float>>>();
	internal int iterations = 1;
	internal LoopType loopType = LoopType.RestartFromBeginning;
	internal EaseType easeType = EaseType.Linear;
	internal Action<AbstractTween> onCompleteHandler;

	public TweenConfig position(Vector3 endValue, bool isRelative = false) {
		properties.Add(target => {
			var transform = (Transform)target;
			var start = transform.position;
			var end = isRelative ? start + endValue : endValue;
			return f => transform.position = Vector3.Lerp(start, end, f);
		});
		return this;
	}

	public TweenConfig localPosition(Vector3 endValue, bool isRelative = false) {
		properties.Add(target => {
			var transform = (Transform)target;
			var start = transform.localPosition;
			var end = isRelative ? start + endValue : endValue;
			return f => transform.localPosition = Vector3.Lerp(start, end, f);
		});
		return this;
	}

	public TweenConfig eulerAngles(Vector3 endValue) {
		properties.Add(target => {
			var transform = (Transform)target;
			var start = transform.eulerAngles;
			return f => transform.eulerAngles = Vector3.Lerp(start, endValue, f);
		});
		return this;
	}

	/// <summary>
	/// colorName is ignored: this stub always tweens material.color, while the library tweens the
	/// named colour property of the material.
	/// </summary>
	public TweenConfig materialColor(Color endValue, MaterialColorType colorName = MaterialColorType._Color) {
		properties.Add(target => {
			var material = target as Material ?? ((Transform)target).renderer.material;
			var start = material.color;
			return f => material.color = new Color(
				start.r + (endValue.r - start.r) * f,
				start.g + (endValue.g - start.g) * f,
				start.b + (endValue.b - start.b) * f,
				start.a + (endValue.a - start.a) * f);
		});
		return this;
	}

	/// <summary>
	/// shakeType is ignored: this stub always shakes localEulerAngles, while the library shakes
	/// position, scale or rotation as the flags choose.
	/// </summary>
	public TweenConfig shake(Vector3 shakeMagnitude, ShakeType shakeType) {
		properties.Add(target => {
			var transform = (Transform)target;
			var start = transform.localEulerAngles;
			return f => {
				if (f >= 1) {
					transform.localEulerAngles = start;
					return;
				}
				float fade = 1 - f;
				transform.localEulerAngles = start + new Vector3(
					UnityEngine.Random.Range(-shakeMagnitude.x, shakeMagnitude.x) * fade,
					UnityEngine.Random.Range(-shakeMagnitude.y, shakeMagnitude.y) * fade,
					UnityEngine.Random.Range(-shakeMagnitude.z, shakeMagnitude.z) * fade);
			};
		});
		return this;
	}

	// as the demo calls it: relative, CurrentDirection turning the target the way it travels; lookTarget is not used
	public TweenConfig positionPath(GoSpline path, bool isRelative, LookAtType lookAtType, Transform lookTarget) {
		properties.Add(target => {
			var transform = (Transform)target;
			var offset = transform.position - path.getPointOnPath(0);
			var last = transform.position;
			return f => {
				var p = path.getPointOnPath(f) + offset;
				transform.position = p;
				var direction = p - last;
				if (direction.sqrMagnitude > 1e-8f)
					transform.LookAt(p + direction);
				last = p;
			};
		});
		return this;
	}

	public TweenConfig setIterations(int iterations, LoopType loopType) {
		this.iterations = iterations;
		this.loopType = loopType;
		return this;
	}

	public TweenConfig setEaseType(EaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractTween> onComplete) {
		onCompleteHandler = onComplete;
		return this;
	}
}
