/*
 * Logs every touch callback it receives by name, with its InputLayer hit, drag-drop data or
 * position, and passes gameObject as the log context.
 */
using UnityEngine;

public class TouchReceiverTest : MonoBehaviour 
{
	void OnTouchLeft()
	{
		Debug.Log("TOUCH LEFT", gameObject);
	}
	
	void OnTouchBegin(InputLayer.Hit hit)
	{
		Debug.Log("TOUCH BEGIN "+hit, gameObject);
	}
	
	void OnTouchEnd(InputLayer.Hit hit)
	{
		Debug.Log("TOUCH END "+hit, gameObject);
	}

	void OnTouchLongPress(InputLayer.Hit hit)
	{
		Debug.Log("TOUCH LONG "+hit, gameObject);
	}
	
	void OnTouchClick(InputLayer.Hit hit)
	{
		Debug.Log("TOUCH CLICK "+hit, gameObject);
	}
	
	void OnTouchSelfDraggedOnto(InputLayer.DragDrop dragDrop)
	{
		Debug.Log("TOUCH DRAGGED SELF ONTO "+dragDrop, gameObject);

	}
	
	void OnTouchDroppedOntoSelf(InputLayer.DragDrop dragDrop)
	{
		Debug.Log("TOUCH DROPPED ONTO SELF "+dragDrop, gameObject);
	}
	
	/// <summary>
	/// Receives only a position, not a hit, so it logs just the current drag point.
	/// </summary>
	void OnTouchDragContinues(Vector3 currentDragPosition)
	{
		Debug.Log("TOUCH DRAGGING "+currentDragPosition, gameObject);
	}
	
	/// <summary>
	/// Logs the position passed in when a drag is canceled.
	/// </summary>
	void OnTouchDragCanceled(Vector3 originalPosition)
	{
		Debug.Log("TOUCH DRAG CANCELED "+originalPosition, gameObject);
	}
}
