/*
 * Emits 30 particles on each fire call, and does nothing when no particle system is attached.
 */
using UnityEngine;

public class ParticlesExplosion : MonoBehaviour {
	
	public void fire(){
		if(particleSystem != null){
			particleSystem.Emit(30);
		}
	}
}
