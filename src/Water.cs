/*
 * Scrolls the main texture horizontally by scrollSpeed units each second.
 */
using UnityEngine;

public class Water : MonoBehaviour {
	public float scrollSpeed = 0.5f;

	void Update () {
		var offset = Time.time * scrollSpeed;
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	}
}
