// Stand-in for Unity's Input: touches, mouse, keys, compass and acceleration, fed by the host or the tests between frames.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode {
		A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public struct Touch {
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
		internal float changedAt;
		internal bool fed;
	}

	public class Compass {
		public bool enabled;
		internal float heading;

		public float magneticHeading { get { return enabled ? heading : 0f; } }
	}

	public static class Input {
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsHeld = new HashSet<int>();
		static HashSet<int> buttonsDown = new HashSet<int>();
		static HashSet<int> buttonsDownNext = new HashSet<int>();
		static Vector3 mouse;
		static Compass compassState = new Compass();
		static Vector3 accelerationState;

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static Compass compass { get { return compassState; } }
		public static Vector3 acceleration { get { return accelerationState; } }

		// stand-in: feeds a touch for the next frame; Began starts it, Moved/Stationary update it, Ended/Canceled end it. The first touch also drives the mouse (position and button 0), as on a phone.
		public static void setTouch(int fingerId, Vector2 position, TouchPhase phase) {
			int i = touchList.FindIndex(t => t.fingerId == fingerId);
			if (i >= 0 && phase == TouchPhase.Began) {
				touchList.RemoveAt(i);
				i = -1;
			}
			Touch touch;
			if (i < 0) {
				touch = new Touch { fingerId = fingerId, position = position, tapCount = 1, changedAt = Time.time };
				touchList.Add(touch);
				i = touchList.Count - 1;
			} else {
				touch = touchList[i];
				touch.deltaPosition = (touch.fed ? touch.deltaPosition : Vector2.zero) + (position - touch.position);
				touch.deltaTime = Time.time - touch.changedAt;
				touch.changedAt = Time.time;
				touch.position = position;
			}
			touch.phase = phase;
			touch.fed = true;
			touchList[i] = touch;
			if (i == 0) {
				mouse = position;
				setMouseButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
			}
		}

		// stand-in: moves the mouse
		public static void setMousePosition(Vector2 position) { mouse = position; }

		// stand-in: presses or releases a mouse button; a press shows in GetMouseButtonDown for the next frame
		public static void setMouseButton(int button, bool down) {
			if (!down) buttonsHeld.Remove(button);
			else if (buttonsHeld.Add(button)) buttonsDownNext.Add(button);
		}

		// stand-in: presses or releases a key
		public static void setKey(KeyCode key, bool down) {
			if (down) keysHeld.Add(key);
			else keysHeld.Remove(key);
		}

		// stand-in: the heading the compass reads while enabled, in degrees
		public static void setCompassHeading(float magneticHeading) { compassState.heading = magneticHeading; }

		// stand-in: the device's acceleration in g
		public static void setAcceleration(Vector3 acceleration) { accelerationState = acceleration; }

		internal static void beginFrame() {
			for (int i = touchList.Count - 1; i >= 0; i--) {
				Touch t = touchList[i];
				if (t.fed) {
					t.fed = false;
				} else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					touchList.RemoveAt(i);
					continue;
				} else {
					t.phase = TouchPhase.Stationary;
					t.deltaPosition = Vector2.zero;
				}
				touchList[i] = t;
			}
			buttonsDown = buttonsDownNext;
			buttonsDownNext = new HashSet<int>();
		}

		internal static void resetState() {
			touchList.Clear();
			keysHeld.Clear();
			buttonsHeld.Clear();
			buttonsDown.Clear();
			buttonsDownNext.Clear();
			mouse = Vector3.zero;
			compassState = new Compass();
			accelerationState = Vector3.zero;
		}
	}
}
