using UnityEngine;

/// <summary>
/// Keeps the fixed world offset to alignToThis measured in Awake; only position follows, rotation
/// is left alone.
/// </summary>
public class KeepAlignedTo : MonoBehaviour {
	/// The GameObject reference of a item that is already aligned to the goal one.
	/// For example if you inspire youreslf from a GameObject called 'foo' which is located at (1,-1,0),
	/// if you instantiate a GameObject that has to keep the same position on the y axis,
	/// you just have to put 'foo' in alignToThis
	public GameObject alignToThis;

	/// Difference between the position of the aligned GameObject minus the current position of this one
	private Vector3 deltaFromMeToAlignedObject;

	void Awake () {
		// alignToThis must be set before Awake, or this throws.
		deltaFromMeToAlignedObject = alignToThis.transform.position - transform.position;
	}

	void Update () {
		transform.position = alignToThis.transform.position - deltaFromMeToAlignedObject;
	}
}
