/*
 * Drives one zombie enemy through a finite state machine of idle, path following, chasing,
 * attacking and death. The machine is fed by a TICK every 0.2 seconds, by followPath, by the
 * PositionReached callback and by msgHit. Start registers the transitions and state actions, finds
 * the player, builds the shared damage-zone table and this zombie's invisible sphere hitboxes,
 * then starts the ticker and the noise timer. Shots are resolved without physics: the static
 * raycastActive tests a ray against the spheres of every enabled zombie, and doGetHit scores a
 * delivered Hit by the zone named after the struck sphere's bone. FixedUpdate moves the zombie
 * toward its chase point, turns it toward the player while attacking, and throws skulls from
 * range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake's GetComponent call relies on this component being present.
/// </summary>
[RequireComponent(typeof(ZombieAnimationController))]
public class Zombie : MonoBehaviour
{
	#region Settings
	/// <summary>
	/// Hit points; doGetHit subtracts each hit's damage times its zone multiplier and raises DIE
	/// once this reaches zero or below.
	/// </summary>
	public float health = 3.0f;
	/// <summary>
	/// Applied once, on the first fall: with 0.3, a moveSpeed of 2 becomes 0.6.
	/// </summary>
	public float crawlSpeedFactor = 0.3f;
	/// <summary>
	/// The player counts as in attack range only when strictly closer than this.
	/// </summary>
	public float attackDistance = 2.0f;
	/// <summary>
	/// Skulls are thrown only when the player is farther than this; with the defaults that is
	/// beyond 3 units, which is already outside attackDistance.
	/// </summary>
	public float nonThrowDistance=3.0f;
	public float damage = 1.0f;
	/// <summary>
	/// Minimum number of seconds between two skull throws, measured from lastThrowTime.
	/// </summary>
	public float throwTimeout = 5.0f;
	
	/// <summary>
	/// Material swapped into a body part's slot to hide a lost limb.
	/// </summary>
	public Material dontDraw;
	
	public GameObject blood;
	

	
	public List<Collider> colliders=new List<Collider>();
	
	public float moveSpeed;
	public float rotateSpeed;
	
	/// <summary>
	/// Minimum number of seconds between two strikes on the player.
	/// </summary>
	public float attackWaitTime=1.0f;
	
	public float fallWaitTime=1.0f;
	
	/// <summary>
	/// Skulls left to throw; throwing stops at zero.
	/// </summary>
	public int skullCount;
	
	public GameObject skullPrefab;
	#endregion
	
	
	public enum State {
		IDLE, MOVING, CHASING, ATTACKING, DEAD
	};
	
	public enum Trigger {
		TICK, FALL, GET_DAMAGE, DIE, FOLLOW_PATH, DESTINATION_REACHED
	};
	

	
	#region Runtime
	private float lastAttackTime;
	
	private bool isCrawling;
	/// <summary>
	/// Starts as moveSpeed in Start and is cut by crawlSpeedFactor on the first fall.
	/// </summary>
	private float speed;
	/// <summary>
	/// Stored by msgHit and read by doGetHit while the GET_DAMAGE transition runs.
	/// </summary>
	private Hit lastHit;
	
	/// <summary>
	/// Registry of enabled zombies, kept up to date by OnEnable and OnDisable, which raycastActive
	/// walks.
	/// </summary>
	public static List<Zombie> activeZombies = new List<Zombie>();
	
	
	private Player player;

	
	/// <summary>
	/// FixedUpdate walks toward this point while CHASING; it is chosen anew on each entry to
	/// CHASING.
	/// </summary>
	private Vector3 chaseTarget = Vector3.zero;

	private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();
	
	/// <summary>
	/// Gates skull throwing in FixedUpdate.
	/// </summary>
	private bool canThrow;
	
	#endregion
	
	
	#region Properties
	public State state {
		get {
			return stateMachine.state;
		}
	}
	#endregion
	
	
	
	
	
	private float lastThrowTime;
	
	/// <summary>
	/// Set by followPath; every FOLLOW_PATH guard tests it, and entering DEAD clears it.
	/// </summary>
	private string currentPath;
	private Vector3 currentDestination;

	
	
	
	private ZombieAnimationController animController;
	
	
	#region Setup
	
	private void Awake() {
		animController = GetComponent<ZombieAnimationController>();
		
		
		gameObject.AddComponent<Rigidbody>();
		// Kinematic, so gravity and forces do not move the zombie; the steering code sets its
		// transform directly.
		rigidbody.isKinematic = true;
	}
	
	private void OnEnable() {
		// Destroy after death also runs OnDisable, which takes the zombie out of the list.
		activeZombies.Add(this);
	}
	
	private void OnDisable() {
		activeZombies.Remove(this);
	}

	// Use this for initialization
	void Start () {
		
		// canThrow is set on entering a state and cleared on leaving it, so it holds only in IDLE,
		// MOVING and CHASING; ATTACKING and DEAD never set it.
		stateMachine.addStateEnterAction(State.IDLE, () => {
			canThrow = true;
		});
		stateMachine.addStateLeaveAction(State.IDLE, () => {
			canThrow = false;
		});
		
		// IDLE reacts to a new path, death, falls and damage; FALL and GET_DAMAGE lead back to
		// IDLE, so only their effects change anything.
		stateMachine.addTransition(
			fromState: State.IDLE,
			onTrigger: Trigger.FOLLOW_PATH,
			guardCondition: () => { return currentPath != null; },
			effect: () => {},
			toState: State.MOVING);
		
		stateMachine.addTransition(
			fromState: State.IDLE,
			onTrigger: Trigger.DIE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doDie,
			toState: State.DEAD);
		
		stateMachine.addTransition(
			fromState: State.IDLE,
			onTrigger: Trigger.FALL,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doStartCrawling,
			toState: State.IDLE);
		
		stateMachine.addTransition(
			fromState: State.IDLE,
			onTrigger: Trigger.GET_DAMAGE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doGetHit,
			toState: State.IDLE);
		
		
		
		stateMachine.addStateEnterAction(State.MOVING, () => {
			animController.trigger(ZombieAnimationController.Trigger.DO_START_MOVING);
			// Path following starts at the current speed, which may already be the crawling speed.
			if(currentPath!=null)
				FollowPath.follow(gameObject, currentPath, speed, rotateSpeed);
				
				canThrow = true;
		});
		
		stateMachine.addStateLeaveAction(State.MOVING, () => {
			animController.trigger(ZombieAnimationController.Trigger.DO_STOP_MOVING);
			FollowPath.stop(gameObject);
				
				canThrow = false;
		});
		
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.FOLLOW_PATH,
			guardCondition: () => { return currentPath != null; },
			effect: () => {},
			toState: State.MOVING);
		
		// Reaching attack range on a TICK interrupts path following; because this effect is empty,
		// the first blow lands on a later ATTACKING tick.
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.TICK,
			guardCondition: isPlayerInAttackRange,
			effect: () => {},
			toState: State.ATTACKING);
		
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.DIE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doDie,
			toState: State.DEAD);
		
		// Raised through OnDestinationReached, which followPath registers on the PositionReached
		// component.
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.DESTINATION_REACHED,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: () => {},
			toState: State.CHASING);
		
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.FALL,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doStartCrawling,
			toState: State.MOVING);
		
		stateMachine.addTransition(
			fromState: State.MOVING,
			onTrigger: Trigger.GET_DAMAGE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doGetHit,
			toState: State.MOVING);
		
		
		
		
		
		
		
		
		stateMachine.addStateEnterAction(State.CHASING, () => {
			
			animController.trigger(ZombieAnimationController.Trigger.DO_START_MOVING);
			// The target lies 0.9 * attackDistance from the player, just inside attack range, turned by
			// up to 45 degrees either way around Y so zombies do not converge on one spot.
			var playerToZombie = transform.position - player.transform.position;
			var chaseOffset = playerToZombie.normalized * 0.9f * attackDistance;
			float randAngle = RandomHelper.next(-45f, 45f);
			chaseTarget = player.transform.position + Quaternion.AngleAxis(randAngle, new Vector3(0, 1, 0)) * chaseOffset;
				
				canThrow = true;
		});
		
		stateMachine.addStateLeaveAction(State.CHASING, () => {
			animController.trigger(ZombieAnimationController.Trigger.DO_STOP_MOVING);
				
				canThrow = false;
		});
		
		// From CHASING, the first attack is tried on the same tick that enters ATTACKING.
		stateMachine.addTransition(
			fromState: State.CHASING,
			onTrigger: Trigger.TICK,
			guardCondition: isPlayerInAttackRange,
			effect: doTryAttackPlayer,
			toState: State.ATTACKING);
		
		stateMachine.addTransition(
			fromState: State.CHASING,
			onTrigger: Trigger.DIE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doDie,
			toState: State.DEAD);
		
		stateMachine.addTransition(
			fromState: State.CHASING,
			onTrigger: Trigger.FALL,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doStartCrawling,
			toState: State.CHASING);
		
		stateMachine.addTransition(
			fromState: State.CHASING,
			onTrigger: Trigger.GET_DAMAGE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doGetHit,
			toState: State.CHASING);
		
		stateMachine.addTransition(
			fromState: State.CHASING,
			onTrigger: Trigger.FOLLOW_PATH,
			guardCondition: () => currentPath!=null,
			effect: () => {},
			toState: State.MOVING);
		
		
		
		
		
		stateMachine.addTransition(
			fromState: State.ATTACKING,
			onTrigger: Trigger.TICK,
			guardCondition: isPlayerInAttackRange,
			effect: doTryAttackPlayer,
			toState: State.ATTACKING);
		
		// This guard is the opposite of the one above, so each tick either attacks again (subject
		// to attackWaitTime) or returns to CHASING, which picks a fresh chase target.
		stateMachine.addTransition(
			fromState: State.ATTACKING,
			onTrigger: Trigger.TICK,
			guardCondition: () => !isPlayerInAttackRange(),
			effect: () => {},
			toState: State.CHASING);
		
		stateMachine.addTransition(
			fromState: State.ATTACKING,
			onTrigger: Trigger.DIE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doDie,
			toState: State.DEAD);
		
		stateMachine.addTransition(
			fromState: State.ATTACKING,
			onTrigger: Trigger.FALL,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doStartCrawling,
			toState: State.ATTACKING);
		
		stateMachine.addTransition(
			fromState: State.ATTACKING,
			onTrigger: Trigger.GET_DAMAGE,
			guardCondition: FiniteStateMachine<State, Trigger>.ALWAYS,
			effect: doGetHit,
			toState: State.ATTACKING);
		
		stateMachine.addTransition(
		fromState: State.ATTACKING,
		onTrigger: Trigger.FOLLOW_PATH,
		guardCondition: () => currentPath!=null,
		effect: () => {},
		toState: State.MOVING);
		
		// DEAD registers no outgoing transitions, and clearing currentPath keeps every FOLLOW_PATH
		// guard false afterwards.
		stateMachine.addStateEnterAction(State.DEAD, () => {
			currentPath=null;
			animController.trigger(ZombieAnimationController.Trigger.DO_DIE);
		});
		
		
		
		stateMachine.start(State.IDLE);
		
		player = (Player)FindObjectOfType(typeof(Player));
		
		speed = moveSpeed;
		
		// Must run before setupCollider, which builds one sphere list for each entry of the shared
		// table.
		setupDamageZones();
		setupCollider();
		
		// The ticker drives the attack-range checks; Unity stops the coroutine when the object is
		// disabled or destroyed.
		StartCoroutine(coTicker());
		
		InvokeRepeating("makeRandomNoises", 1.0f, 1.0f);
	}
	
	/// <summary>
	/// Runs every second after a one-second delay and plays a sound 15% of the time, so about one
	/// sound every 6.7 seconds.
	/// </summary>
	private void makeRandomNoises() {
		if(UnityEngine.Random.value<=0.15f  && AudioManager.instance!=null) {
			AudioManager.instance.playSound("zombie_single.+");
		}
	}
	
	private void doDie() {
		// Effect of every DIE transition; the body stays for three seconds while the DEAD enter
		// action plays the death animation.
		Destroy(gameObject, 3.0f);
	}
	
	#endregion
	
	#region others
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, chaseTarget);
	}

	/// <summary>
	/// Looks up the zone by the name of the struck collider's object. Spheres built by
	/// createSphereColliderChild carry their bone's name, and any other name keeps multiplier 1.
	/// Example: damage 1 on the head (multiplier 3) takes the default health of 3 to 0, which
	/// raises DIE and adds 10 plus the combo to the score.
	/// </summary>
	private void doGetHit() {
		if(lastHit==null)
			return;
		AudioManager.instance.playSound("hit_zombie");
		string collisionColliderName = lastHit.hitInfo.collider.gameObject.name;
		float damageMultiplier = 1;
		if(colliderNameDamageZone.ContainsKey(collisionColliderName)) {
			DamageZone dz = colliderNameDamageZone[collisionColliderName];
			
			if(dz.isHead) {
				Messenger.Broadcast("headshotAt", lastHit.position);
				Data.instance.achievements.report(Achievements.Field.HEADSHOT, 0);
			}
			
			Data.instance.stats.addHit(collisionColliderName);
			
			
			if(dz.hideOnHit) {
				hideMeshPart(collisionColliderName);
				
				// Emptying the part's sphere list takes it out of raycast, so a lost limb cannot
				// repeat its damage or its FALL trigger.
				colliderNameMap[collisionColliderName].Clear();
				
			}
			
			if(dz.crawlAfterHit) {
				// Raised from inside the GET_DAMAGE effect; doStartCrawling does nothing if the
				// zombie already crawls.
				stateMachine.notifyTrigger(Trigger.FALL);
			}
			damageMultiplier = dz.damageMultiplier;
		}
		
		health -= lastHit.damage*damageMultiplier;
		
		if(health<=0) {
			stateMachine.notifyTrigger(Trigger.DIE);
			Data.instance.score += 10 + Data.instance.combo;
		} else {
			// The damage animation plays only on a hit that does not kill.
			animController.trigger(ZombieAnimationController.Trigger.DO_GET_DAMAGE);
		}	
		
		
	
		if(blood!=null) {
			var bloodParticles = (GameObject)Instantiate(blood, lastHit.position, Quaternion.identity);
			
			// Parented so the blood moves with the body; it is removed after two seconds.
			bloodParticles.transform.parent = transform;
			Destroy(bloodParticles, 2.0f);
		}
		else
			Debug.LogWarning("no blood prefab", gameObject);

	}
	
	private void registerHitAtStatsObject() {
	}
	
	private void doStartCrawling() {
		// isCrawling latches, so a second leg hit does not cut speed again.
		if(!isCrawling) {
			animController.trigger(ZombieAnimationController.Trigger.DO_FALL);
			isCrawling = true;
			// Both path following and CHASING movement in FixedUpdate use speed.
			speed *= crawlSpeedFactor;
			
			
			// Restarts path following so the lower speed takes effect on a path already in
			// progress.
			if(currentPath!=null)
				FollowPath.follow(gameObject, currentPath, speed, rotateSpeed);
		}
	}
	
	private void doTryAttackPlayer() {

		// Strikes only if the player is alive and more than attackWaitTime has passed since the
		// last strike, so ticks every 0.2 s strike at most about once per second.
		if(player!=null && player.isAlive && Time.time-lastAttackTime>attackWaitTime) {
			player.attackedByZombie(this);
			animController.trigger(ZombieAnimationController.Trigger.DO_ATTACK);
			AudioManager.instance.playSoundAt(player.transform.position, "hit_player.+");
			lastAttackTime = Time.time;

		}
	}
	
	private bool isPlayerInThrowDistance() {
		if(player==null) 
			return false;
		
		float distance = (player.transform.position - transform.position).magnitude;

		return distance > nonThrowDistance;
	}
	
	/// <summary>
	/// Returns false when there is no player, which keeps every attack guard closed.
	/// </summary>
	private bool isPlayerInAttackRange() {
		if(player==null) 
			return false;
		
		float distance = (player.transform.position - transform.position).magnitude;
		
		return distance < attackDistance;
	}
	
	/// <summary>
	/// Per-bone hit rules plus a capsule shape (centre in the bone's local space, axis along local
	/// X) that setupCollider turns into spheres; bodyPartForMaterial indexes
	/// subMeshBodyPartAssignments.
	/// </summary>
	public class DamageZone {
		public bool isHead;
		public float damageMultiplier = 1.0f;
		public bool hideOnHit;
		public int bodyPartForMaterial;
		public bool crawlAfterHit;
		
		public Vector3 colliderCenter;
		public float colliderRadius;
		public float colliderHeight;
		public int collderDirection;
	}
	
	/// <summary>
	/// Shared by all zombies and filled by the first Start to run; its keys are bone names searched
	/// for in each zombie's hierarchy.
	/// </summary>
	public static Dictionary<string, DamageZone> colliderNameDamageZone=null;
	
	private void setupDamageZones() {
		if(colliderNameDamageZone==null) {
			
			colliderNameDamageZone = new Dictionary<string, DamageZone>();					
			
			colliderNameDamageZone["lower_arm_L"] = new DamageZone {
				damageMultiplier=1, 
				bodyPartForMaterial=2,
				hideOnHit=true, 
				colliderCenter = new Vector3(-0.15f, 0, 0),
				colliderRadius = 0.1f,
				colliderHeight = 0.6f,
			};
			
			colliderNameDamageZone["lower_arm_R"] = new DamageZone {
				damageMultiplier=1, 
				bodyPartForMaterial=3,
				hideOnHit=true, 
				colliderCenter = new Vector3(-0.15f, 0, 0),
				colliderRadius = 0.1f,
				colliderHeight = 0.6f
			};
			
			colliderNameDamageZone["hip"] = new DamageZone {
				damageMultiplier=1, 
				colliderCenter = new Vector3(-0.1f, 0, 0),
				colliderRadius = 0.3f,
				colliderHeight = 1.3f,
			};
			
			// colliderHeight is left at 0, which is below twice the radius, so the head gets a
			// single sphere.
			colliderNameDamageZone["head"] = new DamageZone {
				damageMultiplier=3, 
				bodyPartForMaterial=1,
				hideOnHit=true,
				colliderCenter = new Vector3(-0.1f, 0, 0),
				colliderRadius = 0.15f,
				isHead = true,
			};
			
			colliderNameDamageZone["lower_leg_L"] = new DamageZone {
				damageMultiplier=1, 
				bodyPartForMaterial=4,
				hideOnHit=true,
				crawlAfterHit = true,
				colliderCenter = new Vector3(-0.2f, 0, 0),
				colliderRadius = 0.15f,
				colliderHeight = 0.7f,
			};
			
			colliderNameDamageZone["lower_leg_R"] = new DamageZone {
				damageMultiplier=1, 
				bodyPartForMaterial=5,
				hideOnHit=true, 
				crawlAfterHit = true,
				colliderCenter = new Vector3(-0.2f, 0, 0),
				colliderRadius = 0.15f,
				colliderHeight = 0.7f,
			};
		}
	}
	
	/// <summary>
	/// The sphere is a disabled trigger, so physics ignores it; only raycast reads its transform,
	/// centre and radius. The child takes the bone's name so that a hit maps back to its zone.
	/// </summary>
	private Collider createSphereColliderChild(GameObject parentObject, string name, Vector3 center, float radius) {
		var c = new GameObject(name);
		c.transform.parent = parentObject.transform;
		c.transform.localPosition = Vector3.zero;
		c.transform.localRotation = Quaternion.identity;
		c.transform.localScale = Vector3.one;
		
		var sc = c.AddComponent<SphereCollider>();
		sc.center = center;
		sc.radius = radius;
		sc.isTrigger = true;
		sc.enabled = false;
		
		return sc;
	}
	
	/// <summary>
	/// Per zombie, maps each bone name to its hit spheres; raycast walks this map, and doGetHit
	/// empties a lost part's list.
	/// </summary>
	private Dictionary<string, List<Collider>> colliderNameMap = new Dictionary<string, List<Collider>>();
	
	/// <summary>
	/// Approximates each zone's capsule with spheres of its radius along local X: one sphere if
	/// height &lt; 2r; otherwise one at each end inset by r, plus a middle one if height &gt; 3r.
	/// Lower arm (h 0.6, r 0.1): ends at x -0.35 and 0.05, and since 0.6 &gt; 0.3, a middle sphere
	/// at -0.15. A bone that is not found leaves its list empty.
	/// </summary>
	private void setupCollider() {
		
		colliderNameMap.Clear();
		
		foreach(var item in colliderNameDamageZone) {
			colliderNameMap[item.Key] = new List<Collider>();
			var parentObject = gameObject.findChildByNameDeep(item.Key);
			
			if(parentObject!=null) {
				
				var height = item.Value.colliderHeight;
				var radius = item.Value.colliderRadius;
				
				if(height < 2*radius) {
					colliderNameMap[item.Key].Add(createSphereColliderChild(parentObject, item.Key, item.Value.colliderCenter, radius));
				}
				else {
					colliderNameMap[item.Key].Add(createSphereColliderChild(parentObject, item.Key, item.Value.colliderCenter+ (height/2-radius)*new Vector3(1,0,0), radius));
					if(height > 3*radius) {
						colliderNameMap[item.Key].Add(createSphereColliderChild(parentObject, item.Key, item.Value.colliderCenter, radius));
					}
					colliderNameMap[item.Key].Add(createSphereColliderChild(parentObject, item.Key, item.Value.colliderCenter- (height/2-radius)*new Vector3(1,0,0), radius));
				} 
			}
		}
	}
	
	#endregion
	
	
	#region msgs/events
	private void OnDestinationReached() {
		stateMachine.notifyTrigger(Trigger.DESTINATION_REACHED);
	}
	
	public void followPath(string pathName, Vector3 destination) {
		currentPath = pathName;
		currentDestination = destination;
		
		// Clears the component's triggered flag and points it at the new destination and, by name,
		// at OnDestinationReached, which leads MOVING into CHASING.
		var positionReached = gameObject.ensureComponent<PositionReached>();
		positionReached.triggered = false;
		positionReached.onReachedMethodName = "OnDestinationReached";
		positionReached.destination = currentDestination;
		
		// Turns the zombie to face along the path at the point nearest to it.
		var p = FollowPath.findPathByName(pathName);
		float l = p.getLengthOfNearestPointFromPath(transform.position);
		var chasePathDirection = p.getDirectionAtLength(l);
		
		transform.rotation = Quaternion.LookRotation(chasePathDirection);
		
		// Accepted from IDLE, MOVING, CHASING and ATTACKING; DEAD has no FOLLOW_PATH transition.
		stateMachine.notifyTrigger(Trigger.FOLLOW_PATH);
	}
	
	private IEnumerator coTicker() {
		while(true) {
			yield return new WaitForSeconds(0.2f);
			stateMachine.notifyTrigger(Trigger.TICK);
		}
	}
	
	#region Steering
	void FixedUpdate () {
		var state = stateMachine.state;
		
		if(state==State.CHASING && player!=null) {
			var diff = chaseTarget-transform.position;
			// Moves at most speed*fixedDeltaTime per step, so the zombie stops on the target
			// rather than overshooting it; turning is capped at rotateSpeed degrees per second.
			transform.position = Vector3.MoveTowards(
					transform.position, 
					chaseTarget, 
					speed*Time.fixedDeltaTime);
			transform.rotation = Quaternion.RotateTowards(
					transform.rotation, 
					Quaternion.LookRotation(diff), 
					rotateSpeed*Time.fixedDeltaTime);	
		}
		
		if(state==State.ATTACKING && player!=null) {
			
			// While ATTACKING, the zombie only turns to face the player and does not move.
			var diff = player.transform.position-transform.position;
			var quat = Quaternion.LookRotation(diff.normalized);
			
			transform.rotation = Quaternion.RotateTowards(
					transform.rotation, 
					quat, 
					rotateSpeed*Time.fixedDeltaTime);
		}
		
		// Requires a state that allows throwing, a standing zombie, an expired cooldown, a player
		// beyond nonThrowDistance and outside attack range, and skulls left.
		if(
			skullPrefab!=null && 
			canThrow &&
			!isCrawling &&  
			Time.time-lastThrowTime>throwTimeout && 
			isPlayerInThrowDistance() && 
			!isPlayerInAttackRange()
			&& skullCount>0
			) {
			var diff = player.transform.position-transform.position;
			var forward = transform.TransformDirection(Vector3.forward);
			
			float dot = Vector3.Dot(diff.normalized, forward.normalized);
			
			// The player must lie within about 25.8 degrees of forward, since cos 25.8° ≈ 0.9.
			if(dot>0.9f) {
				throwSkull();
			}
		}
	}
	#endregion
	
	
	public void hideMeshPart(string colliderName) {
		// Maps zone to body part to material slot.
		var bodyPartIndex = subMeshBodyPartAssignments[colliderNameDamageZone[colliderName].bodyPartForMaterial];
		hideMeshPart(bodyPartIndex);
	}
	
	public void hideMeshPart(int matIndex) {
		var smr = gameObject.findComponentDeep<SkinnedMeshRenderer>();
		
		
		var mats = smr.materials;
		
		// Slots beyond the renderer's material array are ignored.
		if(matIndex>=mats.Length) {
			return;
		}
		
		mats[matIndex] = dontDraw;
		
		// Unity's materials getter returns a copy, so the changed array must be assigned back.
		smr.materials = mats;
	}
	
	public List<int> subMeshBodyPartAssignments;
	
	
	
	#region InputLayer events
	private void OnTouchEnd(InputLayer.Hit hit) {
	}
	#endregion
	
	
	#region messages
	private void msgHit(Hit hit) {
		// Stored before the trigger because the GET_DAMAGE effect reads lastHit.
		lastHit = hit;
		stateMachine.notifyTrigger(Trigger.GET_DAMAGE);
	}
	
	/// <summary>
	/// Takes a skull from the recycler's "skull" pool, or creates one marked to be deposited back
	/// there, starts it at the left hand and aims it.
	/// </summary>
	private void throwSkull() {
		skullCount--;
		lastThrowTime = Time.time;
		
		animController.trigger(ZombieAnimationController.Trigger.DO_THROW);
		
		var go = ObjectRecycler.instance.getObject(
			"skull", 
			() => {
				var resultObject = Instantiate(skullPrefab) as GameObject;
				var recycleComponent=resultObject.AddComponent<ObjectRecyclerDepositMe>();
				recycleComponent.tag = "skull";
				recycleComponent.recycler = ObjectRecycler.instance;
				return resultObject;
			});
		
		var skull = go.GetComponent<Skull>();
		skull.followThis = gameObject.findChildByNameDeep("hand_L");
		go.transform.position = skull.followThis.transform.position;
		// Aims 90% of the way from the player's root to the head camera: with the root at y 0 and
		// the camera at y 1.7, the aim point is at y 1.53.
		skull.throwAtPosition = player.headCamera.transform.position*0.9f+player.transform.position*0.1f;
		skull.player = player;
	}
	#endregion
	
	/// <summary>
	/// Hits the nearest zombie in activeZombies whose raycast passes within maxDist.
	/// </summary>
	public static bool raycastActive(Vector3 origin, Vector3 direction, float maxDist, out SphereCollider hitCollider) {
		// maxDist shrinks to each accepted distance, so later zombies must be at least as close;
		// on a tie the later zombie wins. With no zombies the out value is null and the result is
		// false.
		SphereCollider nearest = null;
		foreach(var zombie in activeZombies) {
			float dist;
			if(zombie.raycast(origin, direction, out hitCollider, out dist)) {
				if(dist <= maxDist) {
					maxDist = dist;
					nearest = hitCollider;
				}
			}
		}
		hitCollider = nearest;
		return nearest != null;
	}
	
	public bool raycast(Vector3 origin, Vector3 direction, out SphereCollider hitCollider, out float dist) {
		// If calcDist reaches 3 for any sphere, the search ends with no hit for this zombie.
		// Otherwise the first sphere found within its radius and in front of the origin is
		// returned, in dictionary order, not necessarily the nearest.
		float maxDist = 3;
		foreach(var pair in colliderNameMap) {
			foreach(var collider in pair.Value) {
				var sphereCollider = collider as SphereCollider;
				
				if(sphereCollider==null) {
					continue;
				}
				var center = collider.transform.TransformPoint(sphereCollider.center);
				var calcDist = MathHelper.calculateLinePointMinDistance(origin, direction, center);
				
				if(calcDist >= maxDist) {
					dist = float.MaxValue;
					hitCollider = null;
					return false;
				}
				
				// dist is the distance along the ray to the sphere centre, which raycastActive
				// compares with the nearest collider's distance; a sphere behind the origin is not hit.
				dist = Vector3.Dot(center - origin, direction.normalized);
				if(calcDist <= sphereCollider.radius && dist >= 0) {
					hitCollider = sphereCollider;
					return true;
				}
			}
		}
		dist = float.MaxValue;
		hitCollider = null;
		return false;
	}
	#endregion

}
