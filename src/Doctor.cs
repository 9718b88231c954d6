/*
 * Runs a boss enemy as a state machine. startIntro enters INTRO and starts two endless coroutines:
 * one raises SHOOT every 5 s and one raises TICK every 0.2 s. Each hit through msgHit adds score
 * and raises GET_HEADSHOT; while livesLeft is positive this leads to BEAM, a teleport to a random
 * spot, and otherwise to DEAD. The intro and beam coroutines end by raising their finishing
 * trigger, which returns the machine to WAIT. Animation work is handed to the required
 * DoctorAnimationController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(DoctorAnimationController))]
public class Doctor : MonoBehaviour
{
		public enum State { INTRO, WAIT, BEAM, DEAD, LAUGH}
		public enum Trigger { INTRO_FINISHED, BEAM_FINISHED, SHOOT, GET_HEADSHOT, LOSE_LIMB, TICK, PLAYER_DEAD}
		
		private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();
		
		public GameObject blood;
		
		private DoctorAnimationController animController;
		
		public int livesLeft;
		
		public GameObject skullPrefab;
		
		[SerializeField]
		private List<GameObject> beamSpots;
		
		private Player player;

		// Use this for initialization
		void Start ()
		{
				animController = GetComponent<DoctorAnimationController>();
				player = FindObjectOfType(typeof(Player)) as Player;
				
				// These converters are static, so they are shared by every machine of this closed
				// generic type, including any other Doctor.
				FiniteStateMachine<State, Trigger>.castStateEnum2Int = (x) => { return (int)x; };
				FiniteStateMachine<State, Trigger>.castStateInt2Enum = (x) => { return (State)x; };
				FiniteStateMachine<State, Trigger>.castTriggerEnum2Int = (x) => { return (int)x; };
				FiniteStateMachine<State, Trigger>.castTriggerInt2Enum = (x) => { return (Trigger)x; };
				
				stateMachine.addStateEnterAction(State.INTRO, () => { StartCoroutine (coIntro()); });
				stateMachine.addTransition(State.INTRO, Trigger.INTRO_FINISHED, FiniteStateMachine<State, Trigger>.ALWAYS, FiniteStateMachine<State, Trigger>.NOP, State.WAIT);
				
				// SHOOT loops back to WAIT, so throwing is tied to the WAIT state; no SHOOT
				// transition is registered for INTRO or BEAM.
				stateMachine.addTransition(State.WAIT, Trigger.SHOOT, FiniteStateMachine<State, Trigger>.ALWAYS, () => { StartCoroutine(coShoot()); }, State.WAIT);
				
				// one of those to dead
				stateMachine.addTransition(State.WAIT, Trigger.GET_HEADSHOT, () => { return livesLeft > 0; }, () => { livesLeft--; }, State.BEAM);
				stateMachine.addTransition(State.WAIT, Trigger.LOSE_LIMB, () => { return livesLeft > 0; }, () => { livesLeft--; }, State.BEAM);
				
				// The guards split one trigger by lives: with livesLeft at 1, the first hit passes
				// livesLeft > 0, drops it to 0 and beams, and the next hit in WAIT matches
				// livesLeft <= 0 and goes to DEAD.
				stateMachine.addTransition(State.WAIT, Trigger.GET_HEADSHOT, () => { return livesLeft <= 0; }, FiniteStateMachine<State, Trigger>.NOP, State.DEAD);
				stateMachine.addTransition(State.WAIT, Trigger.LOSE_LIMB, () => { return livesLeft <= 0; }, FiniteStateMachine<State, Trigger>.NOP, State.DEAD);
				
				stateMachine.addStateEnterAction(State.BEAM, () => { StartCoroutine(coBeam()); });
				stateMachine.addTransition(State.BEAM, Trigger.BEAM_FINISHED, FiniteStateMachine<State, Trigger>.ALWAYS, FiniteStateMachine<State, Trigger>.NOP, State.WAIT);
				
				stateMachine.addStateEnterAction(State.DEAD, () => { animController.trigger(DoctorAnimationController.Trigger.DO_DIE); Destroy(gameObject.GetComponent<GroupedObject>()); });

				// The laugh goes straight to the animation controller and does not change this
				// machine's state.
				Messenger.AddListener("player_dies", () => { animController.trigger(DoctorAnimationController.Trigger.DO_LAUGH); });
		}
		
		/// <summary>
		/// Depends on Start having run, since the INTRO enter action and every transition are
		/// registered there; both loops keep running after death because nothing stops them.
		/// </summary>
		public void startIntro() {
				stateMachine.start(State.INTRO);
				StartCoroutine(coShootTrigger());
				StartCoroutine(coTicker());
		}
		
		/// <summary>
		/// Two idle cues one second apart, then INTRO_FINISHED about 2 s after the intro began.
		/// </summary>
		private IEnumerator coIntro() {
				animController.trigger(DoctorAnimationController.Trigger.DO_IDLE);
				yield return new WaitForSeconds(0.5f);
				yield return new WaitForSeconds(0.5f);
				animController.trigger(DoctorAnimationController.Trigger.DO_IDLE);
				yield return new WaitForSeconds(0.5f);
				yield return new WaitForSeconds(0.5f);
				
				stateMachine.notifyTrigger(Trigger.INTRO_FINISHED);
		}
		
		private IEnumerator coBeam() {
				animController.trigger(DoctorAnimationController.Trigger.DO_START_BEAM);
				
				yield return new WaitForSeconds(2);
				
				// The teleport happens 2 s into the beam animation, and the doctor then faces the
				// player; BEAM_FINISHED follows about 5 s after the beam started.
				var beamSpot = RandomHelper.pickRandom(beamSpots);
				
				transform.position = beamSpot.transform.position;
				transform.LookAt(player.transform.position);
				
				yield return new WaitForSeconds(2);
				
				animController.trigger(DoctorAnimationController.Trigger.DO_STOP_BEAM);
				
				yield return new WaitForSeconds(1);
				
				stateMachine.notifyTrigger(Trigger.BEAM_FINISHED);
		}
		
		void throwSkullFrom(string boneName) {
				// Reuses a pooled skull under this tag when one is available; otherwise the
				// factory creates one and attaches a deposit component that points back at the
				// same recycler.
				var recycle_tag = "skull_doctor"; var go = ObjectRecycler.instance.getObject(
				recycle_tag, () => {  
						var skull = Instantiate(skullPrefab) as GameObject;
						ObjectRecyclerDepositMe dep = skull.AddComponent<ObjectRecyclerDepositMe>();
						dep.tag = recycle_tag; dep.recycler = ObjectRecycler.instance; 
						return skull; });

				var thrownSkull = go.GetComponent<Skull>();
				thrownSkull.followThis = gameObject.findChildByNameDeep(boneName);
				go.transform.position = thrownSkull.followThis.transform.position;
				
				// The target is a 0.9/0.1 blend of head-camera and player-root positions, e.g.
				// camera y 1.8 and root y 0 give y 1.62.
				thrownSkull.throwAtPosition = player.headCamera.transform.position * .9f + player.transform.position * .1f;
				thrownSkull.player = player;
				thrownSkull.damage = 1;
		}

		private IEnumerator coShoot() {
				animController.trigger(DoctorAnimationController.Trigger.DO_THROW);
				
				throwSkullFrom("hand_L");
				throwSkullFrom("hand_R");
				throwSkullFrom("head");
				
				yield return new WaitForSeconds(0.5f);
		}
		
		private IEnumerator coShootTrigger() {
				while(true) {
						yield return new WaitForSeconds(5);
						stateMachine.notifyTrigger(Trigger.SHOOT);
				}
		}
		
		private IEnumerator coTicker() {
				while(true) {
						yield return new WaitForSeconds(0.2f);
						stateMachine.notifyTrigger(Trigger.TICK);
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
		
		/// <summary>
		/// Any hit counts: it adds 25 score and raises GET_HEADSHOT whatever collider was struck
		/// and whatever state the machine is in.
		/// </summary>
		void msgHit(Hit hit) { 
				if(blood != null) {
						var bloodParticles = (GameObject)Instantiate(blood, hit.position, Quaternion.identity);
						bloodParticles.transform.parent = transform;
						Destroy(bloodParticles, 2); }
				
				Data.instance.score += 25;
				
				stateMachine.notifyTrigger(Trigger.GET_HEADSHOT);
		}
}
