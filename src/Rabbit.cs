/*
 * Drives a rabbit that wanders around its start point and, when hit, hides and moves the game on
 * to the tunnel level. Start sets up the clips, records the centre and uses the jump clip's length
 * as the step time. It then calls startRandomAction, which begins a chain: each coroutine calls
 * startRandomAction again when it finishes, so one action runs at a time. A hit message sets
 * isGoingDown once and plays a short text sequence before loading the tunnel scene through
 * SceneLoader.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Rabbit : MonoBehaviour {

	public float movementRadius = 5.0f;
	public float movementStepLength = 0.5f;
	private float movementStepTime;
	private Vector3 movementCenter;
	private Animation rabbitAnimation;
	public bool isGoingDown;

	// Use this for initialization
	void Start () {
		rabbitAnimation = gameObject.findComponentDeep<Animation>();
		
		rabbitAnimation["base"].layer = 0;
		rabbitAnimation["base"].wrapMode = WrapMode.Loop;
		rabbitAnimation["jump"].layer = 0;
		rabbitAnimation["jump"].wrapMode = WrapMode.Once;
		rabbitAnimation["dead"].layer = 0;
		rabbitAnimation["dead"].wrapMode = WrapMode.Once;
		rabbitAnimation["idle_dance"].layer = 0;
		rabbitAnimation["idle_dance"].wrapMode = WrapMode.Once;
		rabbitAnimation["idle_happy"].layer = 0;
		rabbitAnimation["idle_happy"].wrapMode = WrapMode.Once;
		rabbitAnimation["idle_look"].layer = 0;
		rabbitAnimation["idle_look"].wrapMode = WrapMode.Once;
		
		rabbitAnimation.CrossFade("jump");

		movementCenter = transform.position;
		movementStepTime = rabbitAnimation["jump"].length;
		
		startRandomAction();
	}

	// Update is called once per frame
	void Update () {
	}
	
	void startRandomAction(){
		// The upper bound 4 is excluded, so the jump and each of the three idles have a 1 in 4
		// chance.
		int i = UnityEngine.Random.Range(0,4);
		if(i == 0){
			StartCoroutine(coJump());
		}else if(i == 1){
			StartCoroutine(coIdle("idle_dance"));
		}else if(i == 2){
			StartCoroutine(coIdle("idle_happy"));
		}else{
			StartCoroutine(coIdle("idle_look"));
		}
	}
	
	IEnumerator coIdle(string animName){
		rabbitAnimation.CrossFade(animName);
		// The extra 0.5 s leaves a short pause after the clip before the next action starts.
		yield return new WaitForSeconds(rabbitAnimation[animName].length + 0.5f);
		startRandomAction();
	}

	IEnumerator coJump(){
		Vector3 randomPos = movementCenter + UnityEngine.Random.insideUnitSphere * movementRadius;
		// The target is flattened to the centre's height so steps stay horizontal. The rabbit
		// moves only one step of movementStepLength toward it, e.g. 0.5 units per jump.
		randomPos.y = movementCenter.y;
		Vector3 step = (randomPos-transform.position).normalized * movementStepLength;
		
		Timeout t = new Timeout(movementStepTime);
		Vector3 startPos = transform.position;
		Vector3 endPos = startPos + step;
		Quaternion startRot = transform.rotation;
		Quaternion endRot = Quaternion.LookRotation(step.normalized);
		rabbitAnimation.CrossFade("jump");	
		
		while(!t.finished){
			transform.rotation = Quaternion.Lerp(startRot, endRot, t.percentage);
			yield return null;
		}
		// Snaps to the exact end value, since the last lerp frame may stop short of it.
		transform.rotation = endRot;
		yield return new WaitForSeconds(1);
		
		t.restart(); 
		rabbitAnimation.CrossFade("jump");	
		while(!t.finished){
			transform.position = Vector3.Lerp(startPos, endPos, t.percentage);
			yield return null;
		}
		transform.position = endPos;
		yield return new WaitForSeconds(1);
		
		startRandomAction();
		
	}
	
	IEnumerator coDownDownDown(){
		gameObject.findComponentDeep<Renderer>().enabled = false;
		Hud2.instance.showText("... and fortunately was just in time to see it");
		yield return new WaitForSeconds(1);
		Hud2.instance.showText("pop down a large rabbit-hole under the hedge.");
		yield return new WaitForSeconds(2);
		Hud2.instance.showText("Down, down, down!");
		yield return new WaitForSeconds(2);
		SceneLoader.loadLevel("tunnel");
	}
	
	void OnDrawGizmos() {
		Gizmos.color = new Color(0.5f,0.5f,0,0.2f);
		// During play the rabbit moves away from its spawn point, so the stored centre is drawn
		// instead of the current position.
		if(Application.isPlaying){
			Gizmos.DrawSphere(movementCenter, movementRadius);
		}else{
			Gizmos.DrawSphere(transform.position, movementRadius);
		}
	}
	
	void msgHit(Hit hit){
		if(isGoingDown){
			return;
		}
		isGoingDown = true;
		StartCoroutine(coDownDownDown());
	}
}
