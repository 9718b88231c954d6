using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands touches to screen areas registered on layers; only the active layer's areas get new
/// touches, and a touch keeps to the area it began in until it ends.
/// Areas are in screen pixels with the origin at the top left.
/// </summary>
public class AreaTouchManager : MonoBehaviour {
	public static AreaTouchManager instance;

	class Area {
		public int layer;
		public Rect rect;
		public Callback<TouchInput.Touch> onBegin;
		public Callback<TouchInput.Touch> onMove;
		public Callback<TouchInput.Touch> onDown;
		public Callback<TouchInput.Touch> onEnd;
	}

	private Dictionary<int, Area> areas = new Dictionary<int, Area>();
	// Handles start at 1: callers keep 0 or -1 in their handle fields before registering.
	private int nextHandle = 1;
	private int activeLayer = 0;
	// fingerId -> handle of the area the touch began in, 0 for none.
	private Dictionary<int, int> touchAreas = new Dictionary<int, int>();

	void Awake() {
		instance = this;
	}

	public int registerScreenSpaceArea(int layer, Rect rect, Callback<TouchInput.Touch> onBegin) {
		return registerScreenSpaceArea(layer, rect, onBegin, null, null, null);
	}

	/// <summary>
	/// onBegin when a touch begins in the area, onMove when it moves, onDown every frame it is
	/// down (began, moved or stationary), onEnd when it ends or is cancelled.
	/// </summary>
	public int registerScreenSpaceArea(int layer, Rect rect, Callback<TouchInput.Touch> onBegin, Callback<TouchInput.Touch> onMove, Callback<TouchInput.Touch> onDown, Callback<TouchInput.Touch> onEnd) {
		int handle = nextHandle++;
		areas[handle] = new Area { layer = layer, rect = rect, onBegin = onBegin, onMove = onMove, onDown = onDown, onEnd = onEnd };
		return handle;
	}

	public void unregisterArea(int handle) {
		areas.Remove(handle);
	}

	public void setActiveLayer(int layer) {
		activeLayer = layer;
	}

	void Update() {
		for (int i = 0; i < TouchInput.touchCount; i++) {
			TouchInput.Touch touch = TouchInput.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
				touchAreas[touch.fingerId] = findArea(touch);

			int handle;
			if (!touchAreas.TryGetValue(touch.fingerId, out handle))
				continue;
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			if (ended)
				touchAreas.Remove(touch.fingerId);

			Area area;
			if (!areas.TryGetValue(handle, out area) || area.layer != activeLayer)
				continue;
			if (touch.phase == TouchPhase.Began)
				call(area.onBegin, touch);
			if (touch.phase == TouchPhase.Moved)
				call(area.onMove, touch);
			if (!ended)
				call(area.onDown, touch);
			else
				call(area.onEnd, touch);
		}
	}

	int findArea(TouchInput.Touch touch) {
		var p = new Vector2(touch.position.x, Screen.height - touch.position.y);
		foreach (var kv in areas) {
			if (kv.Value.layer == activeLayer && kv.Value.rect.Contains(p))
				return kv.Key;
		}
		return 0;
	}

	void call(Callback<TouchInput.Touch> callback, TouchInput.Touch touch) {
		if (callback != null)
			callback(touch);
	}
}
