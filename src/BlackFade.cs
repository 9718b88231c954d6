/*
 * Fades the screen to or from black through one persistent prefab instance shared by all callers.
 * run sets the start alpha, target alpha and callback on that instance. Its Update then steps the
 * plane material's alpha each frame until it is within 0.1 of the target. At that point it snaps
 * the alpha, clears the busy flag, turns the fade camera off after a fade-in, and invokes the
 * callback.
 */
using UnityEngine;

public class BlackFade : MonoBehaviour
{
	const float FADE_TIME = 1f;
	static GameObject _gameobject;

	static BlackFade _fade;
	
	static bool _isFading;
	float _fadeEndAlpha;
	Material _material;
	BlackFadeCallbackType _callback;
	public delegate void BlackFadeCallbackType();

	public static void run(bool fadeOut, BlackFadeCallbackType callback = null)
	{
		if(_isFading)
		{
			Debug.LogError("already fading so i will skip this");
			// A request made while a fade is running is dropped, but its callback still runs at
			// once so the caller's follow-up step is not lost.
			if(callback != null) callback();
			return;
		}
		if(!_gameobject)
		{
			_gameobject = (GameObject)Instantiate(Resources.Load("Pref/PrefBlackFade"), Vector3.one * 10000, Quaternion.identity);
			DontDestroyOnLoad(_gameobject);
			_fade = _gameobject.GetComponent<BlackFade>();
			_fade._material = _gameobject.transform.FindChild("plane").renderer.material;
		}
		_gameobject.transform.Find("fadeCamera").gameObject.SetActive(true);
		_isFading = true;
		_fade._material.color = new Color(0, 0, 0, fadeOut ? 0f : 1f);
		_fade._fadeEndAlpha = fadeOut ? 1f : 0f;
		_fade._callback = callback;
	}
	
	void Update()
	{
		if(_isFading && _fade != null && _material != null)
		{
			Color color = _material.color;
			// At 0.75 alpha per second, going from 0 to within 0.1 of 1 takes about 1.2 seconds.
			color.a += (_fadeEndAlpha == 0 ? -0.75f : 0.75f) * Time.deltaTime;
			_material.color = color;

			if(Mathf.Abs(color.a - _fadeEndAlpha) < 0.1f)
			{
				_material.color = new Color(0, 0, 0, _fadeEndAlpha);
				_isFading = false;
				if(_fadeEndAlpha == 0)
				{
					Transform t = _gameobject.transform.Find("fadeCamera");
					if(t != null) t.gameObject.SetActive(false);
				}
				if(_callback != null) _callback();
			}
		}
	}
}
