/*
 * go plays the animation, tweens linearly to crashPosition over flyTime, then plays the explosion
 * sound, fires particles and deactivates the object.
 */
using UnityEngine;

public class UfoController : MonoBehaviour {
	
	[SerializeField] private Transform crashPosition;
	[SerializeField] private float flyTime = 10f;

	public ParticlesExplosion particles;

	
	private void Start() {
	}

	private void go() {
		gameObject.findComponentDeep<Animation>().Play();
		Go.to(transform, flyTime, new TweenConfig().position(crashPosition.position, false)
		      .setEaseType(EaseType.Linear));

		TaskManager.invokeLater(flyTime, () => {
			AudioManager.instance.playSound("explosion");
			particles.fire();
			gameObject.SetActive(false);
		});
	}
}
