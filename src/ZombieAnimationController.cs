using UnityEngine;

/**
 * @file
 * Contain the the zombie animation controller class.
 */

/// <summary>
/// Manages the zombie animations through a finite state machine.
/// </summary>
public class ZombieAnimationController : MonoBehaviour {
	/// <summary>
	/// Zombie movement and action states.
	/// </summary>
	public enum State {
		/// <summary>
		/// Normal state; standing.
		/// </summary>
		NORMAL,
		/// <summary>
		/// Walking state.
		/// </summary>
		WALKING,
		/// <summary>
		/// Crawling state; on knees
		/// </summary>
		CRAWLING,
		/// <summary>
		/// Dead state.
		/// </summary>
		DEAD
	}

	/// <summary>
	/// Reference to the Animation component.
	/// </summary>
	private Animation anim;

	/// <summary>
	/// Possible zombie movement and actions.
	/// </summary>
	public enum Trigger {
		/// <summary>
		/// Do start moving to left or right side
		/// </summary>
		DO_START_MOVING,
		/// <summary>
		/// Do stop moving at left or right side.
		/// </summary>
		DO_STOP_MOVING,
		/// <summary>
		/// Do attack to melee.
		/// </summary>
		DO_ATTACK,
		/// <summary>
		/// Do die.
		/// </summary>
		DO_DIE,
		/// <summary>
		/// Do fall from a normal state to a crawling state.
		/// </summary>
		DO_FALL,
		/// <summary>
		/// Do get a damage a bullet or melee.
		/// </summary>
		DO_GET_DAMAGE,
		/// <summary>
		/// Do throw.
		/// </summary>
		DO_THROW
	};
	
	/// <summary>
	/// A finite state machine.
	/// </summary>
	private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();

	/// <summary>
	/// Sets animation properties and add state transitions and triggers to the FSM.
	/// </summary>
	void Start () {
		// The Animation component may sit on a child object, so it is searched for through the
		// hierarchy; every clip name used below must exist on it or the indexer returns null.
		anim = gameObject.findComponentDeep<Animation>();
		// Layer 0 holds the looping or final body poses; layer 1 holds one-shot actions that play
		// over them and fade back to the layer 0 clip when they end.
		anim["base"].layer = 0;
		anim["base"].wrapMode = WrapMode.Loop;

		anim["crawl"].layer = 0;
		anim["crawl"].wrapMode = WrapMode.Loop;
		
		anim["crawlattack"].layer = 1;
		anim["crawlattack"].wrapMode = WrapMode.Once;

		anim["crawlhit"].layer = 1;
		anim["crawlhit"].wrapMode = WrapMode.Once;

		// ClampForever keeps the last death frame held, so the body stays down instead of looping
		// or snapping back.
		anim["crawldie"].layer = 0;
		anim["crawldie"].wrapMode = WrapMode.ClampForever;

		anim["die"].layer = 0;
		anim["die"].wrapMode = WrapMode.ClampForever;

		anim["fall"].layer = 1;
		anim["fall"].wrapMode = WrapMode.Once;
		
		anim["walk"].layer = 0;
		anim["walk"].wrapMode = WrapMode.Loop;
		
		anim["attack"].layer = 1;
		anim["attack"].wrapMode = WrapMode.Once;
		
		anim["hit"].layer = 1;
		anim["hit"].wrapMode = WrapMode.Once;
		
		anim["throw"].layer = 1;
		anim["throw"].wrapMode = WrapMode.Once;
		
		foreach (var action in System.Enum.GetValues(typeof(Trigger))) {
			// Test buttons are registered only when an AnimationTester is attached; without one
			// the loop does nothing.
			if(GetComponent<AnimationTester>() == null) continue;
			
			// Copying into a local per iteration gives each lambda its own trigger value rather
			// than one shared variable.
			Trigger t = (Trigger)action; // So that each closure gets its own copy
			GetComponent<AnimationTester>().addTrigger(System.Enum.GetName(typeof(Trigger), t), ()=>stateMachine.notifyTrigger(t));
		}

		// Enter actions must be registered before start, since starting in NORMAL runs this one to
		// play "base".
		stateMachine.addStateEnterAction(State.NORMAL, ()=>animCrossFade("base"));
		
		// NORMAL
		stateMachine.addTransition(State.NORMAL, Trigger.DO_START_MOVING, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>{}, State.WALKING);
		// Attack, hit and throw return to the same state, so the one-shot clip on layer 1 plays
		// over the current loop without changing state.
		stateMachine.addTransition(State.NORMAL, Trigger.DO_ATTACK, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("attack"), State.NORMAL);
		stateMachine.addTransition(State.NORMAL, Trigger.DO_FALL, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("fall"), State.CRAWLING);
		stateMachine.addTransition(State.NORMAL, Trigger.DO_GET_DAMAGE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("hit"), State.NORMAL);
		stateMachine.addTransition(State.NORMAL, Trigger.DO_THROW, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("throw"), State.NORMAL);
		stateMachine.addTransition(State.NORMAL, Trigger.DO_DIE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("die"), State.DEAD);
		
		// WALKING
		stateMachine.addStateEnterAction(State.WALKING, ()=>animCrossFade("walk"));
		stateMachine.addTransition(State.WALKING, Trigger.DO_GET_DAMAGE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("hit"), State.WALKING);
		stateMachine.addTransition(State.WALKING, Trigger.DO_THROW, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("throw"), State.WALKING);
		stateMachine.addTransition(State.WALKING, Trigger.DO_STOP_MOVING, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>{}, State.NORMAL);
		stateMachine.addTransition(State.WALKING, Trigger.DO_FALL, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("fall"), State.CRAWLING);
		stateMachine.addTransition(State.WALKING, Trigger.DO_ATTACK, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("attack"), State.WALKING);
		stateMachine.addTransition(State.WALKING, Trigger.DO_DIE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("die"), State.DEAD);
		
		// CRAWLING
		stateMachine.addStateEnterAction(State.CRAWLING, ()=>animCrossFade("crawl"));
		// Crawling has no start, stop or throw transitions, and DEAD has none at all, so those
		// triggers are not handled once the zombie is down or dead.
		stateMachine.addTransition(State.CRAWLING, Trigger.DO_GET_DAMAGE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("crawlhit"), State.CRAWLING);
		stateMachine.addTransition(State.CRAWLING, Trigger.DO_ATTACK, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("crawlattack"), State.CRAWLING);
		stateMachine.addTransition(State.CRAWLING, Trigger.DO_DIE, FiniteStateMachine<State,Trigger>.ALWAYS, ()=>animCrossFade("crawldie"), State.DEAD);
		
		stateMachine.start(State.NORMAL);
	}

	/// <summary>
	/// Play to a specific animation by its name.
	/// </summary>
	/// <param name="n">The name of the animation.</param>
	public void animCrossFade(string n) {
		// Layer 1 clips fade in over layer 0 clips instead of replacing them, because of the
		// layers set in Start.
		anim.CrossFade(n);
	}

	/// <summary>
	/// Notify trigger, so a state can change.
	/// </summary>
	/// <param name="trigger">A zombie movement action.</param>
	public void trigger(Trigger trigger) {
		stateMachine.notifyTrigger(trigger);
	}
}
