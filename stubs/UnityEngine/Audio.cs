// Stand-in for Unity's AudioSource and AudioClip: nothing is heard, a source plays for its clip's length in scaled time.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		// stand-in: a clip of a name and length, as an imported one would be
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour {
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
		}

		public void Play() {
			if (!enabled || !gameObject.activeInHierarchy) {
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = true;
			startedAt = Time.time;
		}

		public void Stop() {
			playing = false;
		}

		// As Unity: a new object plays the clip and is destroyed once the clip has run in real time.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}
