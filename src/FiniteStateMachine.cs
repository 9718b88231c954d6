using System;
using System.Collections.Generic;

/// <summary>
/// Transitions are tried in the order they were added; the first one from the current state for
/// the trigger whose guard holds is taken. A taken transition runs the old state's leave action,
/// the new state's enter action, then its effect, self-transitions included. Triggers raised while
/// a transition runs are queued and handled after it, from the state it ended in.
/// </summary>
public class FiniteStateMachine<S, T> {
	public static Func<bool> ALWAYS = () => true;
	public static Action NOP = () => {};

	// Set by callers; transitions are keyed by the enum values themselves, so they are not needed.
	public static Func<S, int> castStateEnum2Int;
	public static Func<int, S> castStateInt2Enum;
	public static Func<T, int> castTriggerEnum2Int;
	public static Func<int, T> castTriggerInt2Enum;

	class Transition {
		public S fromState;
		public T onTrigger;
		public Func<bool> guardCondition;
		public Action effect;
		public S toState;
	}

	List<Transition> transitions = new List<Transition>();
	Dictionary<S, Action> enterActions = new Dictionary<S, Action>();
	Dictionary<S, Action> leaveActions = new Dictionary<S, Action>();
	Queue<T> pendingTriggers = new Queue<T>();
	bool started;
	bool busy;

	public S state { get; private set; }

	public void addTransition(S fromState, T onTrigger, Func<bool> guardCondition, Action effect, S toState) {
		transitions.Add(new Transition {
			fromState = fromState,
			onTrigger = onTrigger,
			guardCondition = guardCondition,
			effect = effect,
			toState = toState
		});
	}

	public void addStateEnterAction(S state, Action action) {
		enterActions[state] = action;
	}

	public void addStateLeaveAction(S state, Action action) {
		leaveActions[state] = action;
	}

	public void start(S state) {
		this.state = state;
		started = true;
		run(() => runAction(enterActions, state));
	}

	public void notifyTrigger(T trigger) {
		if(!started)
			return;
		if(busy) {
			pendingTriggers.Enqueue(trigger);
			return;
		}
		run(() => handle(trigger));
	}

	void run(Action work) {
		busy = true;
		work();
		while(pendingTriggers.Count > 0)
			handle(pendingTriggers.Dequeue());
		busy = false;
	}

	void handle(T trigger) {
		foreach(var t in transitions) {
			if(!EqualityComparer<S>.Default.Equals(t.fromState, state) || !EqualityComparer<T>.Default.Equals(t.onTrigger, trigger))
				continue;
			if(!t.guardCondition())
				continue;
			runAction(leaveActions, state);
			state = t.toState;
			runAction(enterActions, state);
			t.effect();
			return;
		}
	}

	static void runAction(Dictionary<S, Action> actions, S state) {
		Action action;
		if(actions.TryGetValue(state, out action))
			action();
	}
}
