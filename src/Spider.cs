/*
 * Runs a boss enemy through a finite state machine: INTRO teleports it to firstBeamSpot, BEAM
 * teleports it to a random beam spot, and WAIT is where it throws skulls and takes hits.
 * startIntro starts the machine plus two endless loops that fire SHOOT every 5 seconds and TICK
 * every 0.2 seconds. Each hit from msgHit adds score and sends GET_HEADSHOT. While lives remain, a
 * hit in WAIT costs a life and forces a beam; once livesLeft is 0, the next hit kills. The beam
 * and shoot coroutines check for DEAD after each wait, so a kill stops them at their next wake-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpiderAnimationController))]
public class Spider : MonoBehaviour
{
    public enum State
    {
        INTRO,
        WAIT,
        BEAM,
        DEAD,
        LAUGH,
    }

    public enum Trigger
    {
        INTRO_FINISHED,
        BEAM_FINISHED,
        SHOOT,
        GET_HEADSHOT,
        LOSE_LIMB,
        TICK,
        PLAYER_DEAD,
    }

    public GameObject blood;

    /// <summary>
    /// One machine per spider; its transitions and enter actions are registered in Start, so
    /// startIntro must come after Start.
    /// </summary>
    private FiniteStateMachine<State, Trigger> stateMachine = new FiniteStateMachine<State, Trigger>();
    private SpiderAnimationController animController;
    public int livesLeft;
    public GameObject skullPrefab;
    [SerializeField]
    List<GameObject> beamSpots;
    [SerializeField]
    GameObject firstBeamSpot;
    Player player;
    public int shootsTillBeam;

    void Start()
    {
        animController = GetComponent<SpiderAnimationController>();
        player = FindObjectOfType(typeof(Player)) as Player;
        // Static conversion delegates on the generic type, shared by every FiniteStateMachine of
        // these two enums.
        FiniteStateMachine<State, Trigger>.castStateEnum2Int = x => (int)x;
        FiniteStateMachine<State, Trigger>.castStateInt2Enum = x => (State)x;
        FiniteStateMachine<State, Trigger>.castTriggerEnum2Int = x => (int)x;
        FiniteStateMachine<State, Trigger>.castTriggerInt2Enum = x => (Trigger)x;
        stateMachine.addStateEnterAction(State.INTRO, () => { StartCoroutine(coIntro()); });
        stateMachine.addTransition(State.INTRO, Trigger.INTRO_FINISHED, FiniteStateMachine<State, Trigger>.ALWAYS, FiniteStateMachine<State, Trigger>.NOP, State.BEAM);
        // Entering WAIT allows one throw before the next SHOOT leads to a beam.
        stateMachine.addStateEnterAction(State.WAIT, () => { shootsTillBeam = 1; });
        // first state WAIT transtion by user shooting
        stateMachine.addTransition(State.WAIT, Trigger.SHOOT, () => shootsTillBeam > 0, () => { shootsTillBeam--; StartCoroutine(coShoot()); }, State.WAIT);
        // next state WAIT transition by beam
        stateMachine.addTransition(State.WAIT, Trigger.SHOOT, () => shootsTillBeam <= 0, FiniteStateMachine<State, Trigger>.NOP, State.BEAM);
        // next state WAIT transition by headshot
        stateMachine.addTransition(State.WAIT, Trigger.GET_HEADSHOT, () => livesLeft > 0, () => { livesLeft--; }, State.BEAM);
        // With livesLeft 2, two hits in WAIT each cost a life and force a beam, and the third hit
        // moves to DEAD.
        stateMachine.addTransition(State.WAIT, Trigger.LOSE_LIMB, () => livesLeft > 0, () => { livesLeft--; }, State.BEAM);
        // next state DEAD transition by headshot
        stateMachine.addTransition(State.WAIT, Trigger.GET_HEADSHOT, () => livesLeft <= 0, FiniteStateMachine<State, Trigger>.NOP, State.DEAD);
        stateMachine.addTransition(State.WAIT, Trigger.LOSE_LIMB, () => livesLeft <= 0, FiniteStateMachine<State, Trigger>.NOP, State.DEAD);
        stateMachine.addStateEnterAction(State.BEAM, () => { StartCoroutine(coBeam()); });
        stateMachine.addTransition(State.BEAM, Trigger.BEAM_FINISHED, FiniteStateMachine<State, Trigger>.ALWAYS, FiniteStateMachine<State, Trigger>.NOP, State.WAIT);
        stateMachine.addStateEnterAction(State.DEAD, () => {
            animController.trigger(SpiderAnimationController.Trigger.DO_DIE);
            // Removes the component that holds the spider's group name, the same component
            // SpawnPoint uses to group zombies.
            Destroy(GetComponent<GroupedObject>());
        });

        // Whenever player_dies is broadcast, the laugh animation plays, whatever the current
        // state.
        Messenger.AddListener("player_dies", () => {
            animController.trigger(SpiderAnimationController.Trigger.DO_LAUGH);
        });
    }

    public void startIntro()
    {
        stateMachine.start(State.INTRO);
        StartCoroutine(coShootTrigger());
        StartCoroutine(coTicker());
    }

    private IEnumerator coIntro()
    {
        animController.trigger(SpiderAnimationController.Trigger.DO_START_BEAM);
        yield return new WaitForSeconds(1);
        // The first teleport always goes to firstBeamSpot; later beams pick at random from
        // beamSpots.
        transform.position = firstBeamSpot.transform.position;
        transform.LookAt(player.transform.position);
        animController.trigger(SpiderAnimationController.Trigger.DO_STOP_BEAM);
        yield return new WaitForSeconds(4);
        stateMachine.notifyTrigger(Trigger.INTRO_FINISHED);
    }

    private IEnumerator coBeam()
    {
        animController.trigger(SpiderAnimationController.Trigger.DO_START_BEAM);
        yield return new WaitForSeconds(2);
        // Re-checked after every wait so that a kill during the beam stops it from moving the
        // spider or firing BEAM_FINISHED.
        if (stateMachine.state == State.DEAD)
        {
            yield break;
        }
        GameObject beamSpot = RandomHelper.pickRandom(beamSpots);
        transform.position = beamSpot.transform.position;
        transform.LookAt(player.transform.position);
        yield return new WaitForSeconds(1);
        if (stateMachine.state == State.DEAD)
        {
            yield break;
        }
        animController.trigger(SpiderAnimationController.Trigger.DO_STOP_BEAM);
        yield return new WaitForSeconds(2);
        if (stateMachine.state == State.DEAD)
        {
            yield break;
        }
        stateMachine.notifyTrigger(Trigger.BEAM_FINISHED);
    }

    private void throwSkullFrom(string name)
    {
        // Skulls are drawn from the recycler under the key skull_spider; the factory builds one
        // with a deposit component carrying the same key and the recycler.
        GameObject go = ObjectRecycler.instance.getObject("skull_spider", () => {
            GameObject s = Instantiate(skullPrefab) as GameObject;
            ObjectRecyclerDepositMe d = s.AddComponent<ObjectRecyclerDepositMe>();
            d.tag = "skull_spider";
            d.recycler = ObjectRecycler.instance;
            return s;
        });
        Skull skull = go.GetComponent<Skull>();
        skull.followThis = gameObject.findChildByNameDeep(name);
        go.transform.position = skull.followThis.transform.position;
        // 90% of the head camera position plus 10% of the player root: head at y 1.8 and root at y
        // 0 give y 1.62.
        skull.throwAtPosition = player.headCamera.transform.position * 0.9f + player.transform.position * 0.1f;
        skull.player = player;
        skull.damage = 1;
    }

    private IEnumerator coShoot()
    {
        animController.trigger(SpiderAnimationController.Trigger.DO_THROW);
        throwSkullFrom("tooth_L");
        yield return new WaitForSeconds(2.0f);
        // The second throw is skipped if a hit or beam changed the state during the first 2
        // seconds.
        if (stateMachine.state == State.DEAD || stateMachine.state == State.BEAM)
        {
            yield break;
        }
        animController.trigger(SpiderAnimationController.Trigger.DO_THROW);
        throwSkullFrom("tooth_R");
        yield return new WaitForSeconds(2.0f);
    }

    private IEnumerator coShootTrigger()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);
            stateMachine.notifyTrigger(Trigger.SHOOT);
        }
    }

    private IEnumerator coTicker()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            stateMachine.notifyTrigger(Trigger.TICK);
        }
    }

    void Update() { }

    void msgHit(Hit hit)
    {
        if (stateMachine.state == State.DEAD)
        {
            return;
        }
        if (blood != null)
        {
            GameObject b = Instantiate(blood, hit.position, Quaternion.identity) as GameObject;
            b.transform.parent = transform;
            Destroy(b, 2);
        }
        // 25 points for every hit while alive, even during INTRO or BEAM, where GET_HEADSHOT has
        // no registered transition.
        Data.instance.score += 25;
        stateMachine.notifyTrigger(Trigger.GET_HEADSHOT);
    }
}
