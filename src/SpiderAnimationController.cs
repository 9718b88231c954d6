/*
 * Plays a spider's legacy Animation clips from a finite state machine driven by Trigger values.
 * Start sets each clip's layer and wrap mode, registers state-enter actions and transitions, then
 * starts in NORMAL; trigger() and optional AnimationTester buttons both feed notifyTrigger. Beam
 * triggers also spawn or fade out a child particle object through coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpiderAnimationController : MonoBehaviour {
	#region types

	public enum State {
		NORMAL, DEAD, LAUGH
	}

	public enum Trigger {
		DO_START_BEAM, DO_STOP_BEAM, DO_DIE, DO_GET_DAMAGE, DO_THROW,
		DO_IDLE, DO_LAUGH
	}

	#endregion
	#region fields
	private Animation anim;
	[SerializeField] private GameObject prefabBeamParticle;
	private GameObject beamParticle;

	private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();
	#endregion	
	#region MonoBehaviour

	private void Start() {
		anim = gameObject.findComponentDeep<Animation>();

		// Layer 1 clips (hit, idle, shoot) play Once above the layer 0 loops, so the looping base
		// shows again when they end.
		anim["base"].layer = 0;
		anim["base"].wrapMode = WrapMode.Loop;
		anim["die"].layer = 0;
		// ClampForever holds the last frame, keeping the body down after die and the pose after
		// beam or beamBack.
		anim["die"].wrapMode = WrapMode.ClampForever;
		anim["beam"].layer = 0;
		anim["beam"].wrapMode = WrapMode.ClampForever;
		// Doubles playback speed of the beam clips.
		anim["beam"].speed = 2;
		anim["beamBack"].layer = 0;
		anim["beamBack"].wrapMode = WrapMode.ClampForever;
		anim["beamBack"].speed = 2;
		anim["hit"].layer = 1;
		anim["hit"].wrapMode = WrapMode.Once;
		anim["idle"].layer = 1;
		anim["idle"].wrapMode = WrapMode.Once;
		anim["shoot"].layer = 1;
		anim["shoot"].wrapMode = WrapMode.Once;
		anim["walk"].layer = 0;
		anim["walk"].wrapMode = WrapMode.Loop;
		anim["laugh"].layer = 0;
		anim["laugh"].wrapMode = WrapMode.Loop;

		foreach (var o in Enum.GetValues(typeof(Trigger))) {
			// Without an AnimationTester nothing is registered; the check sits inside the loop, so
			// it runs once per trigger.
			if (GetComponent<AnimationTester>() == null) {
				continue;
			}

			// t is declared inside the loop, so each lambda captures its own trigger rather than
			// the last one.
			var t = (Trigger)o;

			GetComponent<AnimationTester>().addTrigger(Enum.GetName(typeof(Trigger), t), () => {
				stateMachine.notifyTrigger(t);
			});
		}

		// Only NORMAL gets outgoing transitions here; none are registered out of DEAD or LAUGH.
		stateMachine.addStateEnterAction(State.NORMAL, () => {
			anim.CrossFade("base");
		});

		stateMachine.addTransition(State.NORMAL, Trigger.DO_IDLE, 
			FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				anim.CrossFade("idle");
			}, State.NORMAL);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_THROW,
			FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				anim.CrossFade("shoot");
			}, State.NORMAL);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_DIE,
			FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				anim.CrossFade("die");
			}, State.DEAD);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_LAUGH,
			FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				anim.CrossFade("laugh");
			}, State.LAUGH);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_START_BEAM,
			FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				// The coroutine spawns the particle object only if none exists, so repeated start
				// triggers do not stack beams.
				StartCoroutine(coStartBeam());
				anim.CrossFade("beam");
			}, State.NORMAL);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_STOP_BEAM,
        	FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				StartCoroutine(coStopBeam());
				anim.CrossFade("beamBack");
			}, State.NORMAL);

		stateMachine.addTransition(State.NORMAL, Trigger.DO_GET_DAMAGE,
     		FiniteStateMachine<State, Trigger>.ALWAYS, () => {
				anim.CrossFade("hit");
			}, State.NORMAL);

		// Entering DEAD also cross-fades to die, the same clip the DO_DIE transition already
		// starts.
		stateMachine.addStateEnterAction(State.DEAD, () => {
			anim.CrossFade("die");
		});
		
		// Must come after all actions and transitions are added, as it enters NORMAL and may run
		// its enter action.
		stateMachine.start(State.NORMAL);
	}
	#endregion	
	#region public methods

	public void trigger(Trigger trigger) {
		stateMachine.notifyTrigger(trigger);
	}
	#endregion	
	#region private methods

	private IEnumerator coStartBeam() {
		if (beamParticle == null && prefabBeamParticle != null) {
			beamParticle = Instantiate(prefabBeamParticle, transform.position, transform.rotation) as GameObject;
			// Parenting makes the particles follow the spider as it moves and turns.
			beamParticle.transform.parent = transform;
			yield return null;
		}
	}

	private IEnumerator coStopBeam() {
		if (beamParticle != null && prefabBeamParticle != null) {
			var ps = beamParticle.findComponentDeep<ParticleSystem>();
			var rateStart = ps.emissionRate;
			var rateEnd = 0f;
			var startTime = Time.time;
			var fadeTime = 0.5f;
			// Ends only when the rate equals 0 exactly, so this relies on mapIntoRange returning
			// rateEnd once time passes startTime plus fadeTime.
			while (ps.emissionRate != rateEnd) {
				ps.emissionRate = MathHelper.mapIntoRange(Time.time, startTime, startTime + fadeTime,
				                                          rateStart, rateEnd);
				yield return null;
			}
			// beamParticle is still set while fading, so a start trigger during the 0.5 s fade
			// spawns no new beam.
			Destroy(beamParticle);
			beamParticle = null;
		}
	}
	#endregion
}
