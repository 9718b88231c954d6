// Small replacement for the tween library's demo base: a behaviour whose buttons play and pause the demo's tween.
using UnityEngine;

public class BaseDemoGUI : MonoBehaviour {
	protected AbstractTween _tween;

	protected void OnGUI() {
		if (GUI.Button(new Rect(10, 10, 100, 30), "play"))
			_tween.play();
		if (GUI.Button(new Rect(10, 50, 100, 30), "pause"))
			_tween.pause();
	}
}
