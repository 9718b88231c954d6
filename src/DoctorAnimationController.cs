/*
 * Turns the doctor's high-level commands into legacy Animation clips through a small state machine
 * of its own. Start sets clip layers and wrap modes, registers transitions and begins in NORMAL,
 * and other components then drive it through trigger(). Every transition registered here leaves
 * NORMAL, so after DEAD or LAUGH is entered, later commands find none. The beam commands also
 * spawn a particle effect and fade it out, keeping it in beamParticle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DoctorAnimationController : MonoBehaviour
{	
		public enum State { NORMAL, DEAD, LAUGH}
		public enum Trigger { DO_START_BEAM, DO_STOP_BEAM, DO_DIE, DO_GET_DAMAGE, DO_THROW, DO_IDLE, DO_LAUGH}
		
		private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();
		
		private Animation anim;
		
		[SerializeField]
		private GameObject prefabBeamParticle;
		
		private GameObject beamParticle;
		
		// Use this for initialization
		void Start ()
		{
				anim = gameObject.findComponentDeep<Animation>();

				// Looping and full-body clips sit on layer 0 and one-shot clips on layer 1, so a
				// one-shot plays over the layer-0 loop and the loop shows again once it ends.
				anim["base"].layer = 0;
				anim["base"].wrapMode = WrapMode.Loop;
				
				anim["die"].layer = 0;
				// ClampForever holds the last frame of the death clip.
				anim["die"].wrapMode = WrapMode.ClampForever;

				anim["beam"].layer = 1;
				anim["beam"].wrapMode = WrapMode.Once;

				anim["beamBack"].layer = 1;
				anim["beamBack"].wrapMode = WrapMode.Once;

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

				foreach (Trigger trigger in Enum.GetValues(typeof(Trigger)))
				{
						// Without an AnimationTester the loop exits on the first pass; with one,
						// every trigger name becomes a tester entry.
						if (GetComponent<AnimationTester>() == null)
								break;

						// Copies the loop variable so each lambda keeps its own trigger even under
						// compilers that share one foreach variable across iterations.
						Trigger _trigger = trigger;
						GetComponent<AnimationTester>().addTrigger(Enum.GetName(typeof(Trigger), _trigger), () => { stateMachine.notifyTrigger(_trigger); });
				}
				
				stateMachine.addStateEnterAction(State.NORMAL, () => { anim.CrossFade("base"); });
				
				stateMachine.addTransition(State.NORMAL, Trigger.DO_IDLE, FiniteStateMachine<State, Trigger>.ALWAYS, () => { anim.CrossFade("idle"); }, State.NORMAL);
				stateMachine.addTransition(State.NORMAL, Trigger.DO_THROW, FiniteStateMachine<State, Trigger>.ALWAYS, () => { anim.CrossFade("shoot"); }, State.NORMAL);
				stateMachine.addTransition(State.NORMAL, Trigger.DO_DIE, FiniteStateMachine<State, Trigger>.ALWAYS, () => { anim.CrossFade("die"); }, State.DEAD);
				stateMachine.addTransition(State.NORMAL, Trigger.DO_LAUGH, FiniteStateMachine<State, Trigger>.ALWAYS, () => { anim.CrossFade("laugh"); }, State.LAUGH);

				stateMachine.addTransition(State.NORMAL, Trigger.DO_START_BEAM, FiniteStateMachine<State, Trigger>.ALWAYS, () => { StartCoroutine(coStartBeam()); anim.CrossFade("beam"); }, State.NORMAL);
				stateMachine.addTransition(State.NORMAL, Trigger.DO_STOP_BEAM, FiniteStateMachine<State, Trigger>.ALWAYS, () => { StartCoroutine(coStopBeam()); anim.CrossFade("beamBack"); }, State.NORMAL);

				stateMachine.addTransition(State.NORMAL, Trigger.DO_GET_DAMAGE, FiniteStateMachine<State, Trigger>.ALWAYS, () => { anim.CrossFade("hit"); }, State.NORMAL);

				stateMachine.addStateEnterAction(State.DEAD, () => { anim.CrossFade("die"); });
				
				stateMachine.start(State.NORMAL);
		}
		
		public void trigger(Trigger trigger) 
		{ 
				Debug.LogWarning(trigger);
				stateMachine.notifyTrigger(trigger); 
		}
		
		private IEnumerator coStartBeam()
		{
				// Only one beam effect exists at a time; a repeated start while one is alive
				// spawns nothing.
				if (beamParticle == null) {
						beamParticle = Instantiate (prefabBeamParticle, transform.position, transform.rotation) as GameObject;
						beamParticle.transform.parent = this.transform;
						yield return null; }
		}
		
		private IEnumerator coStopBeam()
		{
				Debug.LogWarning("STOP BEAM");
				if(beamParticle != null)
				{
						ParticleSystem ps = beamParticle.findComponentDeep<ParticleSystem>();
						float rateStart = ps.emissionRate;
						float rateEnd = 0;
						float startTime = Time.time;
						float fadeTime = 0.5f;
						
						// The loop ends only when emissionRate equals 0 exactly, so it relies on
						// mapIntoRange yielding rateEnd once Time.time reaches startTime + 0.5.
						while(ps.emissionRate != rateEnd)
						{
								ps.emissionRate = MathHelper.mapIntoRange(Time.time, startTime, startTime + fadeTime, rateStart, rateEnd);
								yield return null;
						}

						Destroy(beamParticle);
						beamParticle = null;
				}
		}
}
