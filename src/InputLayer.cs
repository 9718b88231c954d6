using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only the first touch is processed each frame. All events go out via SendMessageUpwards with
/// DontRequireReceiver, so objects and parents without a handler are skipped silently.
/// </summary>
public class InputLayer : MonoBehaviour
{	
	
	/// <summary>
	/// Payload for both drop messages, so the dragged object and the drop target receive the same
	/// data.
	/// </summary>
	public struct DragDrop{
		public GameObject draggedObject;
		public Hit droppedOnto;
		public Vector3 draggedObjectSourcePosition;
		
		public override string ToString ()
		{
			return string.Format ("[DragDrop {0} onto {1}]", draggedObject, droppedOnto.gameObject);
		}
	}
	

	
	public static InputLayer instance = null;

	private bool inputDisable = false;
	
	
	private GameObject currentTouchStartedAtObject;
	private float currentTouchStartedAtTime;
	private bool currentTouchSentLongPressMessage = false;
	private float currentTouchMoveDistanceCovered = 0;
	private GameObject dragSourceObject;
	private Vector3 dragSourceObjectStartPosition;
	private Camera dragSourceCamera;
	private GameObject dragCurrentlyDraggingAboveThis;

	public struct CameraAndLayer{
		public Camera camera;
		public int layerNr;
	}
	
	/**
	 * Cameras are stored in order of front to back
	 */
	public List<CameraAndLayer> orderedCameraList= new List<CameraAndLayer>();

	/*
	 * 
	 * @return true if the user is able to interact with the ui
	 */
	public bool isActive(){
		return !inputDisable;
	}

	public void enableInput(){
		inputDisable = false;
	}

	public void disableInput(){
		// An active drag is not cancelled here; the next Update takes the no-input branch and
		// calls cancelDrag then.
		inputDisable = true;

		//make sure to properly leave the currently touched object
		if( currentTouchStartedAtObject != null ){
			currentTouchStartedAtObject.SendMessageUpwards("OnTouchLeft",SendMessageOptions.DontRequireReceiver);
			currentTouchStartedAtObject = null;
		}
	}

	/**
	 * 
	 * @param collider the collider to check against. Requires the collider to be both visible and hit by the pixel
	 * 
	 */
	public bool isScreenPositionInside( Vector2 screenPosition, Camera camera, Collider collider){
		// Unity's bool conversion also treats a destroyed collider as missing.
		if( !collider ){
			Debug.LogError("inside check without collider");
			return false;
		}
		
		Ray interactionRay = camera.ScreenPointToRay( screenPosition );
		RaycastHit hit;
		// Only this collider is tested; other colliders in front of it along the ray do not block
		// the result.
		return collider.Raycast( interactionRay, out hit, float.PositiveInfinity);
	}

	/**
	 * 
	 * finds the top most object in the given position, through all layers and cameras
	 * 
	 */
	private Tuple<GameObject,Camera> findTopMostObject(Vector2 screenPosition){
		foreach( CameraAndLayer camAndLayer in orderedCameraList){
			// The first pair in list order that hits anything wins, even if an object seen by a
			// later camera is nearer.
			GameObject hit = findTopMostObjectInOneLayerAndCamera( screenPosition, camAndLayer.camera, 1 << camAndLayer.layerNr );
			if( hit != null ){
				return new Tuple<GameObject, Camera>(hit, camAndLayer.camera);
			}
		}
		// Null means nothing was hit under any camera and layer pair.
		return null;
	}
	
	/**
	 * 
	 * finds the top most object in the current layer
	 * 
	 */
	private GameObject findTopMostObjectInOneLayerAndCamera(Vector2 screenPosition, Camera camera, int layerMask ){
		Ray interactionRay = camera.ScreenPointToRay( screenPosition );
		RaycastHit hit = new RaycastHit();
		bool result = Physics.Raycast(interactionRay, out hit, float.PositiveInfinity,  layerMask);
		if( result ){
			return hit.collider.gameObject;
		}else{
			return null;
		}
	}
	
	private void handleDragDrop( GameObject dragSource, Hit dragDestinationHit){
		// A drop onto the source itself or onto nothing counts as a cancel.
		if( dragSource != null && dragDestinationHit.gameObject != null && dragSource != dragDestinationHit.gameObject){
			DragDrop dragDrop = new DragDrop();
			dragDrop.draggedObject=dragSource;
			dragDrop.droppedOnto=dragDestinationHit;
			dragDrop.draggedObjectSourcePosition=dragSourceObjectStartPosition;
			
			dragSource.SendMessageUpwards("OnTouchSelfDraggedOnto",dragDrop, SendMessageOptions.DontRequireReceiver);
			dragDestinationHit.gameObject.SendMessageUpwards("OnTouchDroppedOntoSelf",dragDrop,SendMessageOptions.DontRequireReceiver);
		}else if( dragSource != null ){
			dragSource.SendMessageUpwards("OnTouchDragCanceled",dragSourceObjectStartPosition, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public struct Hit{
		public TouchInput.Touch touch;
		public GameObject gameObject;
	}
	
	void Awake()
	{
		// If several instances exist, the last one to run Awake becomes the instance.
		instance = this;
	}

	void Update ()
	{

		if( TouchInput.touchCount > 0
		&& !inputDisable ){
			//We do not support multitouch at this point, so we always use the first touch

			TouchInput.Touch touch = TouchInput.GetTouch( 0 );
			
			//find out which object it is
			Tuple<GameObject, Camera> hit = findTopMostObject( touch.position );
			
			if( hit!=null ){
				// Moving off the start object clears it. After that no click is sent on release
				// and no continue or long-press messages are sent.
				if( currentTouchStartedAtObject != null 
				    //don't send OnTouchLeft when the touch was on the start object, that is, don't leave that object
				   && hit.a != currentTouchStartedAtObject){
					currentTouchStartedAtObject.SendMessageUpwards("OnTouchLeft",SendMessageOptions.DontRequireReceiver);
					currentTouchStartedAtObject=null;
				}
				
				switch( touch.phase ){
				case TouchPhase.Began:
					currentTouchStartedAtObject = hit.a;
					currentTouchStartedAtTime = Time.time;
					currentTouchSentLongPressMessage = false;
					currentTouchMoveDistanceCovered = 0.0f;
					
					
					dragSourceObject = hit.a;
					dragSourceCamera = hit.b;
					// Captured before OnTouchBegin, so a handler that moves the object does not
					// change the position reported on cancel or drop.
					dragSourceObjectStartPosition = dragSourceObject.transform.position;
					
					//make sure the new touch gets registered
					hit.a.SendMessageUpwards("OnTouchBegin",new Hit{touch=touch,gameObject=hit.a}, SendMessageOptions.DontRequireReceiver);
					break;
				case TouchPhase.Ended:
					Hit hitStructEnded = new Hit{touch=touch,gameObject=hit.a};
					
					hit.a.SendMessageUpwards("OnTouchEnd",hitStructEnded,SendMessageOptions.DontRequireReceiver);
					
					// This must run before the drag fields are reset below, because it reads
					// dragSourceObjectStartPosition.
					handleDragDrop( dragSourceObject, hitStructEnded );
					
					//send click event, if neccessary
					if( !currentTouchSentLongPressMessage
					   && hit.a == currentTouchStartedAtObject
					   && currentTouchMoveDistanceCovered<TouchInput.clickTouchMaxDistanceInPx() ) {
						hit.a.SendMessageUpwards("OnTouchClick",new Hit{touch=touch,gameObject=hit.a},SendMessageOptions.DontRequireReceiver);
					}

					

					dragSourceObject = null;
					dragSourceCamera = null;
					dragSourceObjectStartPosition = Vector3.zero;

					currentTouchStartedAtObject = null;
					
					break;
				default:
					//sum it up
					currentTouchMoveDistanceCovered += touch.deltaPosition.magnitude;
					
					//we are only able to 'continue' the own touch, not the others from other objects
					if (currentTouchStartedAtObject != null 
					    && hit.a == currentTouchStartedAtObject) {
						
						//send long press message, if neccessary
						if (currentTouchMoveDistanceCovered < TouchInput.clickTouchMaxDistanceInPx()
						    && !currentTouchSentLongPressMessage
						    && Time.time - currentTouchStartedAtTime > TouchInput.TOUCH_LONG_TIMEOUT) {
							hit.a.SendMessageUpwards ("OnTouchLongPress", new Hit{ touch = touch, gameObject = hit.a }, SendMessageOptions.DontRequireReceiver);
							currentTouchSentLongPressMessage = true;
						}
						
						//make sure the new touch gets registered
						hit.a.SendMessageUpwards("OnTouchContinue", new Hit{touch=touch,gameObject=hit.a}, SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
				
			}
			
			
			//after the "default" touch behaviour is processed, do the addition drag&drop stuff
			if( dragCurrentlyDraggingAboveThis != null ){
				// Hover ends when the finger is over nothing or over a different object.
				if( hit == null ||  hit.a != dragCurrentlyDraggingAboveThis){
					dragCurrentlyDraggingAboveThis.SendMessageUpwards("OnTouchDragHoverLeave",SendMessageOptions.DontRequireReceiver);
					dragCurrentlyDraggingAboveThis = null;
				}
			}
			// Hover enter is also sent without a drag; the argument is then null.
			if( dragCurrentlyDraggingAboveThis == null && hit != null && hit.a!=dragCurrentlyDraggingAboveThis){
				dragCurrentlyDraggingAboveThis = hit.a;
				dragCurrentlyDraggingAboveThis.SendMessageUpwards("OnTouchDragHoverEnter",dragSourceObject,SendMessageOptions.DontRequireReceiver);
			}
			if( dragSourceObject != null ){
				//if we are currently dragging, handle that
				if( touch.phase == TouchPhase.Moved ){
					// Uses the camera that found the source, not the camera currently under the
					// finger.
					Ray touchScreenRay = dragSourceCamera.ScreenPointToRay( new Vector3(touch.position.x, touch.position.y, 0) );
					
					
					//we now want to clamp that vector onto the plane that is drawn by the camera, but the object was originally in
					Vector3 deltaFromCamToObjectSource	= touchScreenRay.origin - dragSourceObjectStartPosition;
					//project that onto the camera-only plane
					Vector3 deltaFromCamToObjectSourceClamped = MathHelper.projectOntoPlane(deltaFromCamToObjectSource, touchScreenRay.direction );
					//and position it where the object should be
					Vector3 result = dragSourceObjectStartPosition + deltaFromCamToObjectSourceClamped;
					
					dragSourceObject.SendMessageUpwards("OnTouchDragContinues",result,SendMessageOptions.DontRequireReceiver);
				} else if( touch.phase == TouchPhase.Canceled ){
					cancelDrag();
				}
			}
			
		}else{
			// Reached with no touch or with input disabled: leave, end the hover, then cancel any
			// drag.
			if( currentTouchStartedAtObject != null ){
				currentTouchStartedAtObject.SendMessageUpwards("OnTouchLeft",SendMessageOptions.DontRequireReceiver);
				currentTouchStartedAtObject=null;
			}
			//if we are currently hovering over an object (without touching), but the users stopped touching, we leave
			if( dragCurrentlyDraggingAboveThis != null ){
				dragCurrentlyDraggingAboveThis.SendMessageUpwards("OnTouchDragHoverLeave",SendMessageOptions.DontRequireReceiver);
				dragCurrentlyDraggingAboveThis = null;
			}
			//we are not touching anymore -> if we were dragging something, we obviously not drag it anymore
			cancelDrag();
		}
	}
	
	/// <summary>
	/// Does nothing when no drag is active. The start position is passed so the receiver can put
	/// the object back.
	/// </summary>
	void cancelDrag(){
		//do not drag anthing anymore
		if( dragSourceObject != null ){
			dragSourceObject.SendMessageUpwards("OnTouchDragCanceled",dragSourceObjectStartPosition,SendMessageOptions.DontRequireReceiver);
			dragSourceObject = null;
			dragSourceCamera = null;
			dragSourceObjectStartPosition = Vector3.zero;
		}
	}
	
	
}
