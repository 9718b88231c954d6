/*
 * Keeps the player's health, facing and pickups, and handles damage and death. Awake publishes the
 * live instance through the static field. Start begins a heartbeat loop that reads health. Each
 * frame, Update turns toward lookAt and picks up nearby collectables. Skull and zombie damage both
 * go through getDamage into die. Death starts only once: die returns unless isAlive is set, and
 * enumDie clears that flag before its first yield. It then stops the scene's ScriptExecutor and
 * runs a game-over script on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
	
	public static Player instance;
		
	/// <summary>
	/// This is the starting health and the divisor for the heartbeat fraction. Health is never
	/// capped at it, so a health kit can push the fraction above 1 and silence the beat.
	/// </summary>
	public static float MAX_HEALTH = 10;
	public float health = MAX_HEALTH;
	
	public bool isAlive;
	public float lookAtSpeed = 120f;
	public float moveSpeed = 5;
	public float collectDistance = 5f;

	public GameObject lookAt;

	Tween walkingTween;

	public Camera headCamera;
	
	ForceTransform forceRotation;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		isAlive = true;
		forceRotation = GetComponent<ForceTransform>();
		StartCoroutine(coHeartbeat());
	}
	
	void OnDestroy(){
		if (Data.instance.combo > 0) {
			Data.instance.achievements.report(Achievements.Field.COMBO, Data.instance.combo);		
		} 
	}
	
	IEnumerator coHeartbeat(){
		for(;;){
			float p = health / MAX_HEALTH;
			// The heart beats only at 90% health or below, and otherwise polls every 0.1 s. The
			// wait is 60/pulse seconds, so a pulse of 120 gives a beat every 0.5 s and a pulse of
			// 50 gives one every 1.2 s.
			if(isAlive && p <= 0.9f){
				AudioManager.instance.playSound("heartbeat");
				float pulse = MathHelper.mapIntoRange(p, 0, 1, 120, 50);
				yield return new WaitForSeconds(60.0f / pulse);
			}
			else{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	public void forceLookAt(Vector3 position){
		transform.rotation = Quaternion.LookRotation(position - transform.position);
	}
	
	// Update is called once per frame
	void Update () {
		
		// ForceTransform is off only while a look target exists, so the two never both drive the
		// rotation.
		forceRotation.enabled = lookAt == null;
		
		if(lookAt != null){
			Vector3 direction = lookAt.transform.position-transform.position;
			// Skips a near-zero direction, which gives LookRotation no defined facing, and frames
			// whose deltaTime is 0.
			if(direction.sqrMagnitude > 0.01f && Time.deltaTime > 0){
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookAt.transform.position-transform.position), lookAtSpeed * Time.deltaTime);
			}
		}
		
		// collectables
		List<Collectable> deleteThem = new List<Collectable>();
		foreach(Collectable c in GameObjectGroups.instance.getComponentsInGroup<Collectable>("collectables")){
			if((c.transform.position - transform.position).magnitude < collectDistance){
				deleteThem.Add(c);
			}
		}
		// Pickup runs in a second pass, so takeItem's Destroy calls come after the group has been
		// enumerated.
		foreach(Collectable del in deleteThem){
			takeItem(del);
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.color = new Color(0,1,0,0.2f);
		Gizmos.DrawSphere(transform.position, collectDistance);
	}
	
	void takeItem(Collectable item){
		switch(item.type){
		case Collectable.Type.HEALTHKIT:
			health += 10;
			break;
		case Collectable.Type.PISTOL:
			GetComponent<Weapon>().addWeapon(Weapon.Type.Pistole);
			break;
		case Collectable.Type.RIFLE:
			GetComponent<Weapon>().addWeapon(Weapon.Type.Rifle);
			break;			
		case Collectable.Type.SHOTGUN:
			GetComponent<Weapon>().addWeapon(Weapon.Type.Shotgun);
			break;
		}
		AudioManager.instance.playSound("pickup_item");
		Destroy(item.gameObject);
	}
	
	IEnumerator enumDie(){
		ScriptExecutor script = (ScriptExecutor)FindObjectOfType(typeof(ScriptExecutor));
		
		isAlive = false;
		health = 0;
		script.stopScript();
		
		// Sets time to normal speed so any time scale set by the scene script does not carry into
		// the death animation.
		Time.timeScale = 1;
		Animation anim = gameObject.findComponentDeep<Animation>();
		anim.wrapMode = WrapMode.Once;
		anim.Play();
		
		AudioManager.instance.playSound("player_dies");

		script.executeScript(@"
		text 2 GAME OVER
		text 2 More luck next time :)
		timescale 1
		fade out
		restart
		");
		
		while(anim.isPlaying){
			yield return null;
		}
		
		yield return null;
	}

	public void die(){
		if(!isAlive){
			return;
		}
		StartCoroutine(enumDie());
		Messenger.Broadcast("player_dies");
	}
	
	void shake(){
		Go.to(headCamera.transform, 0.1f, new TweenConfig().shake(new Vector3(1.5f,1.5f,1.5f), ShakeType.Eulers));
	}
	
	public void hitBySkull(Skull skull){
		AudioManager.instance.playSound("hit_player.+");
		getDamage(skull.damage);
	}
	
	public void attackedByZombie(Zombie zombie){
		getDamage(zombie.damage);
	}
	
	void getDamage(float damage){
		if(!isAlive){
			return;
		}
		shake();
		health -= damage;
		if(health <= 0){
			die();
		}
	}
	
	public void walkingStart(){
		// Uses MathHelper.mapIntoRange to map moveSpeed from 0..5 onto a bob period from 2 down to
		// 0.5 seconds. The relative 0.2 offset then ping-pongs endlessly.
		float walkTime = MathHelper.mapIntoRange(moveSpeed, 0, 5, 2f, 0.5f);
		Debug.Log("WALKING STEP TIME " + walkTime);
		walkingTween = Go.to(headCamera.transform, walkTime, new TweenConfig().localPosition(new Vector3(0, 0.2f, 0), true).setIterations(-1, LoopType.PingPong));
	}
	
	public void walkingStop(){
		if(walkingTween != null){
			walkingTween.destroy();
		}
		walkingTween = null;
		// Returns the head camera to an absolute local height of 1.6, which removes whatever
		// offset the bob left behind.
		Go.to(headCamera.transform, 0.2f, new TweenConfig().localPosition(new Vector3(0, 1.6f, 0), false));			
	}
}
