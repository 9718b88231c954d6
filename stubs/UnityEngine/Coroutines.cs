// Stand-in for Unity's yield instructions: Coroutine, WaitForSeconds, AsyncOperation, and WWW (no network: a download completes over a few frames).
using System.Collections;

namespace UnityEngine {
	public sealed class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitingFor;
		internal int yieldFrame;
		internal double resumeAt;
		internal Coroutine waiter;

		internal Coroutine() { }
	}

	public class AsyncOperation {
		internal int level = -1;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class WWW {
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public string error { get; internal set; }

		WWW() { }

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			// The url and version are ignored, and only Engine.downloadError decides the outcome,
			// where Unity fetches the url.
			var www = new WWW { error = Engine.downloadError };
			Engine.downloads.Add(www);
			return www;
		}
	}
}
