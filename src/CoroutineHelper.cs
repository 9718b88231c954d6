/*
 * Builds coroutine pieces to chain on a MonoBehaviour: Concat starts each routine on the owner and
 * waits for it before starting the next.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineHelper {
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
	/// Always yields one frame before it first checks condition, even if condition already holds.
	/// </summary>
	public static IEnumerator WaitFor(Func<bool> condition) {
		do
			yield return null;
		while(!condition());
	}

	public static IEnumerator CallAndSetFinished(MonoBehaviour owner, IEnumerator coroutine, Action onFinished) {
		yield return owner.StartCoroutine(coroutine);
		onFinished();
	}
}
