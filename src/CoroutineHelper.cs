using System;
using System.Collections;
using UnityEngine;

public static class CoroutineHelper {
	/// <summary>
	/// Each coroutine is started on owner and waited for before the next one starts.
	/// </summary>
	public static IEnumerator Concat(MonoBehaviour owner, params IEnumerator[] coroutines) {
		foreach(var co in coroutines)
			yield return owner.StartCoroutine(co);
	}

	public static IEnumerator Wait(float seconds) {
		yield return new WaitForSeconds(seconds);
	}

	public static IEnumerator Call(Action action) {
		action();
		yield break;
	}

	/// <summary>
	/// Checks the condition at once and then once a frame until it holds.
	/// </summary>
	public static IEnumerator WaitFor(Func<bool> condition) {
		while(!condition())
			yield return null;
	}

	/// <summary>
	/// onFinished runs only when the coroutine has run to its end.
	/// </summary>
	public static IEnumerator CallAndSetFinished(MonoBehaviour owner, IEnumerator coroutine, Action onFinished) {
		yield return owner.StartCoroutine(coroutine);
		onFinished();
	}
}
