/*
 * Plays timed fights against the Doctor and Spider bosses. boss<T> builds a Boss object with
 * animation clips, body parts, the "boss" group and the component, then fills its fields by
 * reflection and runs one step. Each test sets t0 just after startIntro, and at() advances the
 * engine to a moment measured in seconds from t0. The asserts then fix the schedule of skull
 * throws, beams, hits and deaths on that clock.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BossTest : EngineTest {
	static GameObject spot(float x, float z) {
		var g = Level.make("spot", null);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	/// <summary>
	/// Writes the value into every MonoBehaviour on the object that declares the field, public or
	/// not. Components without it are skipped without error. Private fields declared only on a base
	/// class are not found, because GetField does not return inherited private members.
	/// </summary>
	static void set(GameObject g, string field, object v) {
		foreach (var c in g.GetComponents<MonoBehaviour>()) {
			var f = c.GetType().GetField(field, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (f != null) f.SetValue(c, v);
		}
	}

	static T boss<T>() where T : MonoBehaviour {
		var g = Level.make("Boss", null);
		g.transform.position = new Vector3(0, 0, 10);
		ZombieTest.clips(g, "base die beam beamBack hit idle shoot walk laugh");
		ZombieTest.parts(g, "hand_L hand_R head tooth_L tooth_R");
		g.AddComponent<GroupedObject>().groupName = "boss";
		var b = g.AddComponent<T>();
		set(g, "livesLeft", 1);
		set(g, "skullPrefab", ZombieTest.skull());
		set(g, "beamSpots", new List<GameObject> { spot(6, 12) });
		set(g, "firstBeamSpot", spot(-6, 12));
		set(g, "prefabBeamParticle", ZombieTest.asset("Beam", typeof(ParticleSystem)));
		// Runs one engine step after every field is set, so the new components first run with
		// those values in place.
		Engine.step();
		return b;
	}

	/// <summary>
	/// Shared by at() and reset by each test right after startIntro. Without that reset, times
	/// would be counted from an earlier test's start.
	/// </summary>
	static float t0;

	/// <summary>
	/// Steps until Time.time reaches t0 + t, so a call such as at(5.2f) means 5.2 seconds after the
	/// intro began.
	/// </summary>
	static void at(float t) {
		ZombieTest.until(() => Time.time >= t0 + t);
	}

	static bool playing(Component b, string clip) {
		return b.GetComponent<Animation>().IsPlaying(clip);
	}

	[Fact]
	public void doctorThrowsEveryFiveSecondsAndAHitCostsALifeAndBeamsItUntilTheLastKills() {
		Level.load();
		// livesLeft is set to 1, so the first hit takes it to 0 and sends the boss into beam mode,
		// and the second hit kills it.
		var d = boss<Doctor>();
		d.startIntro();
		t0 = Time.time;
		at(4.9f);
		Assert.Empty(Skull.activeSkulls);
		// Nothing has been thrown at 4.9 seconds, and three skulls are active by 5.2, all from one
		// throw.
		at(5.2f);
		Assert.Equal(3, Skull.activeSkulls.Count);
		Assert.True(playing(d, "shoot"));
		at(7);
		Assert.Equal(7, Level.player.health);
		d.SendMessage("msgHit", new Hit());
		// Each hit adds 25 to the score: 25 after the first and 50 after the second.
		Assert.Equal(25, Data.instance.score);
		Assert.Equal(0, d.livesLeft);
		Assert.True(playing(d, "beam"));
		at(10);
		// The Doctor has moved to the only entry in beamSpots, (6, 0, 12).
		Assert.Equal(new Vector3(6, 0, 12), d.transform.position);
		at(12.5f);
		Assert.Equal(7, Level.player.health);
		d.SendMessage("msgHit", new Hit());
		Assert.Equal(50, Data.instance.score);
		Assert.True(playing(d, "die"));
		Engine.step();
		// After one step the dead boss has lost its GroupedObject.
		Assert.Null(d.GetComponent<GroupedObject>());
		at(16);
		Assert.Empty(Skull.activeSkulls);
		Assert.Equal(7, Level.player.health);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void spiderThrowsOnItsFirstShootBeamsOnTheSecondHoldingThePoseAndLaughsWhenThePlayerDies() {
		Level.load();
		var s = boss<Spider>();
		s.startIntro();
		t0 = Time.time;
		at(1.5f);
		// The Spider first walks to firstBeamSpot at (-6, 0, 12).
		Assert.Equal(new Vector3(-6, 0, 12), s.transform.position);
		at(12);
		s.SendMessage("msgHit", new Hit());
		Assert.Equal(0, s.livesLeft);
		at(19.5f);
		Assert.Empty(Skull.activeSkulls);
		// shootsTillBeam goes from 1 to 0 with the single skull thrown around 20 seconds. The beam
		// only follows later and replaces the base pose.
		Assert.Equal(1, s.shootsTillBeam);
		at(20.5f);
		Assert.Single(Skull.activeSkulls);
		Assert.Equal(0, s.shootsTillBeam);
		Assert.False(playing(s, "beam"));
		at(26);
		Assert.True(playing(s, "beam"));
		Assert.False(playing(s, "base"));
		// The player dying while the Spider beams switches it to the laugh animation.
		Level.player.die();
		Assert.True(playing(s, "laugh"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
