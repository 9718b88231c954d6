// Stand-in for Unity's legacy Animation: named states from clips, played against Time.time; no pose is sampled.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class AnimationClip : Object {
		public float length { get; private set; }

		// stand-in: a clip of a name and length, as an imported one would be
		public AnimationClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	// Time is brought up to date lazily on each read: it runs with Time.time times speed.
	public class AnimationState {
		internal Animation animation;
		internal AnimationClip clip;
		WrapMode _wrapMode;
		float _speed = 1f;
		float _time;
		bool _enabled;
		float lastTime;
		float stopAt = float.PositiveInfinity;

		public string name { get; set; }
		public int layer { get; set; }
		public float length { get { return clip.length; } }

		public WrapMode wrapMode {
			get { return _wrapMode; }
			set { sync(); _wrapMode = value; }
		}

		public float speed {
			set { sync(); _speed = value; }
		}

		public bool enabled {
			get { sync(); return _enabled; }
		}

		void sync() {
			float now = Time.time;
			if (_enabled) {
				_time += (System.Math.Min(now, stopAt) - lastTime) * _speed;
				WrapMode w = _wrapMode == WrapMode.Default ? animation.wrapMode : _wrapMode;
				bool once = w == WrapMode.Default || w == WrapMode.Once;
				if (now >= stopAt || once && _time >= length)
					halt();
			}
			lastTime = now;
		}

		void halt() {
			_enabled = false;
			_time = 0f;
			stopAt = float.PositiveInfinity;
		}

		// A state already playing goes on from where it is, as in Unity.
		internal void start() {
			sync();
			if (!_enabled) {
				_enabled = true;
				_time = 0f;
			}
			stopAt = float.PositiveInfinity;
		}

		internal void stop() {
			sync();
			halt();
		}

		internal void fadeOut(float fadeLength) {
			sync();
			if (_enabled)
				stopAt = System.Math.Min(stopAt, Time.time + fadeLength);
		}
	}

	public class Animation : Behaviour {
		List<AnimationState> states = new List<AnimationState>();
		WrapMode _wrapMode;

		public AnimationClip clip { get; set; }

		public WrapMode wrapMode {
			get { return _wrapMode; }
			set {
				_wrapMode = value;
				foreach (AnimationState s in states)
					s.wrapMode = value;
			}
		}

		public AnimationState this[string name] {
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName) {
			states.Add(new AnimationState { animation = this, clip = clip, name = newName });
		}

		public bool isPlaying {
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() {
			if (clip == null)
				return false;
			if (this[clip.name] == null)
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation) {
			AnimationState target = find(animation);
			if (target == null)
				return false;
			foreach (AnimationState s in states)
				if (s != target && s.layer == target.layer)
					s.stop();
			target.start();
			return true;
		}

		// The other states of the same layer play on for Unity's default fade length, then stop.
		public void CrossFade(string animation) {
			AnimationState target = find(animation);
			if (target == null)
				return;
			foreach (AnimationState s in states)
				if (s != target && s.layer == target.layer)
					s.fadeOut(0.3f);
			target.start();
		}

		AnimationState find(string name) {
			AnimationState s = this[name];
			if (s == null)
				Debug.LogWarning("The AnimationState '" + name + "' could not be played because it couldn't be found!");
			return s;
		}
	}
}
