using UnityEngine;

//
// This script is for animations without special controles.
// It just checks all animations deep down in the hirarchie
// and start the animation with the name of animName.
//

public class SimpleAnimationController : MonoBehaviour {
	
	//*** private members

	SkinnedMeshRenderer animRenderer;
	Animation animAnimation;
	
	//*** public members
	
	public string animName;

	//*** private methods

	void Start() {
		animRenderer = gameObject.findComponentDeep<SkinnedMeshRenderer>();
		animAnimation = gameObject.findComponentDeep<Animation>();
		
		if (animAnimation == null) {
			return;
		}

		// animName must name a clip on the found Animation. The clip is set to loop before it
		// plays.
		animAnimation[animName].wrapMode = WrapMode.Loop;
		animAnimation.Play(animName);
	}
}
