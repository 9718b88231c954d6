/*
 * On a hit message, sets Data to show the tunnel at level exit and reports the chosen Alice
 * achievement. It then spawns the optional particle prefab at this position, set to be destroyed
 * after 3000 seconds, and destroys its own object.
 */
using UnityEngine;

public class RabbitAchievemt : MonoBehaviour {
	
	public GameObject prefParticleOnDeath;
	
	public Achievements.Alice achievement;
	
	SkinnedMeshRenderer rabbitRenderer;
    Animation rabbitAnimation;
	
	// Use this for initialization
	void Start () {
		// empty
	}
	
	void msgHit(Hit hit){
		
		Data.instance.showTunnelAtLevelExit = true;
		Data.instance.achievements.report(Achievements.Field.ALICE, (int)achievement);

		if (prefParticleOnDeath != null) {
			GameObject p =  (GameObject)Instantiate(prefParticleOnDeath)	;

			p.transform.position = gameObject.transform.position;
			Debug.Log(p.transform.position);
			p.name = "lala";
			Destroy(p, 3000f);
		}

		
		Destroy(gameObject);

	}
}
