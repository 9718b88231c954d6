using UnityEngine;

public class TransformHelper {

	
	public TransformHelper ()
	{
	}
	
	public static void lerp(Transform transform, Transform fromTransform, Transform toTransfrom, float f)
	{
		// position und rotation um f in fromTransform - toTransfrom einsetzen
		transform.position = Vector3.Lerp( fromTransform.position, toTransfrom.position, f );
		// Lerp clamps f to 0..1, so values outside that range stop at the end transforms.
		transform.rotation = Quaternion.Lerp( fromTransform.rotation, toTransfrom.rotation, f );
	}
}
