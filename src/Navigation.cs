/*
 * Turns the player's view from keyboard keys or from the compass and accelerometer: the root
 * transform carries yaw and its first child carries pitch. In gyro mode each fixed step feeds the
 * raw compass heading into a denoising queue. Yaw then follows that heading relative to a zero
 * taken at start, unless the view is locked, in which case it follows a stored heading that a
 * player target can override. While Data.instance.cameraLocked is set, input is ignored, pitch
 * eases back to level and the current yaw is saved as the locked heading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Navigation : MonoBehaviour {
	
	/// <summary>
	/// The keyboard turn rate in degrees per second, and the Lerp factor that moves the view
	/// halfway to its target every fixed step.
	/// </summary>
	private const float speedKeyBoard = 50;
	private const float gyroDamp  = 0.5f;
	
	public static Navigation instance;
	private bool  locked = false;
	private float lockedMagneticHeading = 0;
	private float zeroMagneticHeading	= 0;
	
	private float magneticInputTranslation = 0;
	private float lastMagneticInput	 	   = 0;
	public bool  isKeyboard = true;
	
	private Transform _innerCamera;
	private DenoisedLimitedQueue accelerationZ 	    = new DenoisedLimitedQueue(0.5f, 20);
	private DenoisedDegreeLimitedQueue magneticHeadingQueue = new DenoisedDegreeLimitedQueue(180, 20);
	
	void Awake() {
		instance = this;
	}
	
	void Start () {
		RalrerioHelper.navigation = this;
		isKeyboard = !UserPrefs.getBool(UserPrefs.Field.GIROSCOPE);
		Input.compass.enabled = !isKeyboard;
		// The heading at start is taken as the zero reference; headings used later are relative to it.
		if(!isKeyboard)
			magneticHeadingQueue.Enqueue(Input.compass.magneticHeading);
		zeroMagneticHeading = denoisedMagneticHeading();
		
		_innerCamera = transform.GetChild(0);
	}
	
	void FixedUpdate() {
		if(!isKeyboard) {
			float noisedMagneticHeading = Input.compass.magneticHeading;
			magneticHeadingQueue.Enqueue(noisedMagneticHeading);
		}
		
		if(Data.instance.cameraLocked) {
			_innerCamera.localRotation = Quaternion.Lerp(_innerCamera.localRotation, Quaternion.identity, 0.1f);
			// The body's yaw is saved every step while the camera is locked, so a locked heading
			// matches the view the camera was left at.
			lockedMagneticHeading = transform.rotation.eulerAngles.y;
		} else {
			if(isKeyboard)
				useKeyboard();
			else
				useGyro();
		}
	}

	private bool canRotateCamera(bool up) {
		if(up) {
			// Euler x reads from 0 to 360, where values just above 0 look down and values just
			// below 360 look up; up is allowed while the view is less than 45 degrees upward, and
			// down while it is less than 45 degrees downward. The check runs before the step, so
			// one step can pass the limit slightly.
			return _innerCamera.localRotation.eulerAngles.x > 315 || _innerCamera.localRotation.eulerAngles.x < 90;
		} else {
			return _innerCamera.localRotation.eulerAngles.x <  45 || _innerCamera.localRotation.eulerAngles.x > 270;
		}
	}

	public void rotate(Vector3 v) {
		// Input is negated and then doubled: x turns yaw, a negative z pitches up and a positive z
		// pitches down, each only within the canRotateCamera limits.
		v = -v;
		
		transform.Rotate(0, v.x * 2, 0);

		var pitchStep = v.z * 2;

		if(v.z < 0 && canRotateCamera(true))
			_innerCamera.Rotate( pitchStep, 0, 0);
		
		if(v.z > 0 && canRotateCamera(false))
			_innerCamera.Rotate( pitchStep, 0, 0);
	}
	
	private void useKeyboard() {
		// At 50 degrees per second and a 0.02 s step, each held key turns the view one degree per
		// fixed step.
		float step = speedKeyBoard * Time.fixedDeltaTime;
		
		if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
			transform.Rotate(0, step, 0);
		}
		
		if(Input.GetKey(KeyCode.LeftArrow)  || Input.GetKey(KeyCode.A)) {
			transform.Rotate(0, -step, 0);
		}
		
		if(Input.GetKey(KeyCode.UpArrow)  || Input.GetKey(KeyCode.W)) {
			if(canRotateCamera(true))
				_innerCamera.Rotate(-step, 0, 0);
		}
		
		if(Input.GetKey(KeyCode.DownArrow)  || Input.GetKey(KeyCode.S)) {
			if(canRotateCamera(false))
				_innerCamera.Rotate( step, 0, 0);
		}
	}

	public void lockViewDirection() {
		// Stores the heading relative to zero; repeat calls keep the first value.
		if (locked)
			return;
		
		locked 				  = true;
		lockedMagneticHeading = (denoisedMagneticHeading() - zeroMagneticHeading);
	}
	
	private float meanOfAngles(IEnumerable<float> anglesInDegree)
	{
		float x = 0;
		float y = 0;
		float count = 0;
		foreach(var angle in anglesInDegree) {
			var angleInRadian = angle * Mathf.Deg2Rad;
			x += Mathf.Cos(angleInRadian);
			y += Mathf.Sin(angleInRadian);
			count += 1;
		}
		var avgAngleRadian = Mathf.Atan2(y / count, x / count);
		
		if(avgAngleRadian >= 0)
            return avgAngleRadian * Mathf.Rad2Deg;
		
        return (avgAngleRadian + 2 * Mathf.PI) * Mathf.Rad2Deg;
	}

	public void unlockViewDirection() {
		if (!locked)
			return;
		
		locked 			  = false;
		// Moves the zero so the relative heading resumes at the locked value without a jump: a
		// locked 30 and a raw heading of 100 give a new zero of 70, and 100 minus 70 is 30.
		zeroMagneticHeading = denoisedMagneticHeading() - lockedMagneticHeading;
	}

	private float denoisedMagneticHeading () {
		return magneticHeadingQueue.getDenoised();
	}
	
	public void forceLookAt(Vector3 position) {
		var q = Quaternion.LookRotation(position - transform.position);
		var v = q.eulerAngles;
		// Only stores the yaw toward the position; it steers the view when useGyro runs with the
		// view locked.
		lockedMagneticHeading = v.y;
	}
	
	private void useGyro() {
		var me = GetComponent<Player>();
		// A player target overrides the locked heading every step, but it only steers the view
		// while locked is true.
		if(me != null && me.lookAt) {
			var q = Quaternion.LookRotation(me.lookAt.transform.position - transform.position);
			var v = q.eulerAngles;
			lockedMagneticHeading = v.y;
		}
		
		if(!Data.instance.cameraLocked) {
			var currentHeading	 = locked ? lockedMagneticHeading :
								  (denoisedMagneticHeading() - zeroMagneticHeading);
			
			Quaternion targetRotation = Quaternion.Euler(0, currentHeading, 0);
			
			// A 0.5 Lerp each fixed step halves the remaining gap, so a 40-degree gap shrinks to
			// 20, then 10.
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, gyroDamp);
		}

		accelerationZ.Enqueue(Input.acceleration.z);
		
		// Denoised acceleration z maps to pitch at -45 degrees per g: -1 gives 45 degrees, -0.5
		// gives 22.5 and 0 gives level.
		Quaternion newRotation = Quaternion.Euler(accelerationZ.getDenoised() * -45, 0, 0);
			
		_innerCamera.localRotation = Quaternion.Lerp(_innerCamera.localRotation, newRotation, gyroDamp);
	}
	
	public void toggleKeyboard(bool b) {
		isKeyboard = b;
		// The compass is on only in gyro mode; the zero heading is not retaken here.
		Input.compass.enabled = !isKeyboard;
	}
	
	public bool isPlayerControlActive {
		get {
			// False when no player exists; otherwise true only for a living player while the
			// camera is not locked.
			if(Player.instance != null)
				return Player.instance.isAlive && !Data.instance.cameraLocked;
			
			return false;
		}
	}
}
