/*
 * Registers this object's camera and its layer in InputLayer's ordered camera list.
 */
using UnityEngine;

public class RegisterCameraAtInput : MonoBehaviour {
	
	void Start () 
	{
		
		InputLayer.instance.orderedCameraList.Add(
			new InputLayer.CameraAndLayer { camera = this.camera, layerNr = this.camera.gameObject.layer } );
	}
	
}
