/*
 * Emits 10 particles from the attached particle system on each call to fire.
 */
using UnityEngine;

public class ParticlesLetters : MonoBehaviour {
	
	public void fire(){
		particleSystem.Emit(10);
	}
}
