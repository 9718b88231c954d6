/*
 * Wraps Unity touch input. touchCount and GetTouch read directly from Input, and each Unity Touch
 * is turned into the local Touch struct by the implicit operator. Reading touches first makes sure
 * a TouchInputHelper object exists. That object persists across scene loads and calls _update
 * every frame.
 */
using UnityEngine;

public static class TouchInput
{
	private static TouchInputHelper instance = null;

	public struct Touch
	{
		public int fingerId;
		public UnityEngine.Vector2 position;
		public UnityEngine.Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public UnityEngine.TouchPhase phase;

		
		/// <summary>
		/// Copies only these six fields, so any other data on Unity's Touch is not carried over.
		/// </summary>
		public static implicit operator TouchInput.Touch(UnityEngine.Touch touch)
		{
			return new TouchInput.Touch{
				fingerId=touch.fingerId, 
				position=touch.position,
				deltaPosition=touch.deltaPosition,
				deltaTime=touch.deltaTime,
				tapCount=touch.tapCount,
				phase=touch.phase
			};
		}
	}
	
	private static int _touchCount=0;
	private static TouchInput.Touch[] _touches = new TouchInput.Touch[1];

	public static float clickTouchMaxDistanceInPx()
	{
		// Unity reports a dpi of 0 when the device cannot tell it, so a fixed 100 px is returned
		// in that case.
		if (Screen.dpi > 0)
		{
			return 0.78740156F * Screen.dpi;
		}
		
		return 100;
	}

	public const float TOUCH_LONG_TIMEOUT = 1;
	public const float TOUCH_MAX_DISTANCE_IN_M = 0.02F;
	
	public static TouchInput.Touch[] touches{
		get {
			TouchInput.init ();
			return _touches;
		}
	}
	
	
	public static int touchCount{
		get {
			return Input.touchCount;
		}
	}
	
	
	public static TouchInput.Touch GetTouch(int index){
		return Input.GetTouch(index);
	}
	
	
	public static void _update()
	{
		
	}
	
	
	private static void init()
	{
		if (instance == null)
		{
			// Reuses a scene object named TouchInputHelper if one exists, otherwise creates it, so
			// repeated calls share one helper.
			instance = GameObject.Find("TouchInputHelper") != null ? GameObject.Find("TouchInputHelper").GetComponent<TouchInputHelper>() : new GameObject("TouchInputHelper").AddComponent<TouchInputHelper>() ;
		}
	}
	
	private static Vector2 lastMousePosition;
	private static float lastMouseTime;
	
	public static bool multiTouchEnabled {
		get { return false; }
	}
}

public sealed class TouchInputHelper : MonoBehaviour
{
	
	private void Awake(){
		DontDestroyOnLoad (gameObject);
	}
	public void OnDisable(){
		
	}
	
	
	private void Update()
	{
		TouchInput._update();
	}
}
