/*
 * Checks the player's damage, heartbeat, pickups, head bob, death and restart by feeding attacks
 * and placing collectables, then stepping frames and counting clips in Level.playing(). xUnit
 * builds a new instance for each test, so each test starts from a freshly loaded level at full
 * health of 10.
 */
using UnityEngine;
using Xunit;

public class PlayerTest : EngineTest {
	Player p;

	public PlayerTest() {
		Level.load();
		Engine.step();
		p = Level.player;
	}

	static Zombie zombie(float damage) {
		var g = new GameObject("zombie");
		Engine.makeAsset(g);
		var z = g.AddComponent<Zombie>();
		z.damage = damage;
		return z;
	}

	static void item(Collectable.Type type, float z) {
		var g = Level.make("item", null, typeof(Collectable), typeof(GroupedObject));
		g.transform.position = new Vector3(0, 0, z);
		g.GetComponent<Collectable>().type = type;
		g.GetComponent<GroupedObject>().groupName = "collectables";
	}

	int count(string clip) {
		return Level.playing().FindAll(c => c == clip).Count;
	}

	[Fact]
	public void damageShakeHeartbeatPickupDeathAndRestart() {
		p.attackedByZombie(zombie(1));
		Engine.step();
		Assert.NotEqual(Quaternion.identity, Level.camera.transform.localRotation);
		Engine.step(5);
		Assert.Equal(Quaternion.identity, Level.camera.transform.localRotation);
		// One point of damage from 10 leaves 9, and the healthkit below then adds 10 for a total
		// of 19.
		Assert.Equal(9, p.health);
		Assert.Equal(1, count("heartbeat"));
		item(Collectable.Type.HEALTHKIT, 3);
		Engine.step();
		Assert.Equal(19, p.health);
		var s = Level.make("skull", null, typeof(SphereCollider), typeof(ObjectRecyclerDepositMe), typeof(Skull)).GetComponent<Skull>();
		s.GetComponent<ObjectRecyclerDepositMe>().tag = "skull";
		s.GetComponent<ObjectRecyclerDepositMe>().recycler = ObjectRecycler.instance;
		s.followThis = Level.make("thrower", null);
		s.followThis.transform.position = new Vector3(0, 1.6f, 10);
		s.speed = 10;
		s.lifetime = 5;
		s.sqHitDistance = 4;
		// The skull's damage equals the remaining 19 health, so a single hit kills the player.
		s.damage = 19;
		s.player = p;
		Engine.step(45);
		Assert.False(p.isAlive);
		Assert.Equal(1, count("player_dies"));
		Assert.Contains(Object.FindObjectsOfType(typeof(TextMesh)), t => ((TextMesh)t).text == "GAME OVER");
		Engine.step(200);
		Assert.Contains("restarting level", Debug.logged);
		Assert.NotEqual(p, Level.player);
		Assert.True(Level.player.isAlive);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void heartbeatBelowNinetyPercentAndDeathOnlyOnce() {
		p.attackedByZombie(zombie(0.5f));
		Engine.step(30);
		// 0.5 damage leaves 9.5 of 10, which is not enough for a heartbeat; the second hit brings
		// health to 9.0 and starts one.
		Assert.Equal(0, count("heartbeat"));
		p.attackedByZombie(zombie(0.5f));
		Engine.step(10);
		Assert.Equal(1, count("heartbeat"));
		p.attackedByZombie(zombie(20));
		p.attackedByZombie(zombie(20));
		// Repeated lethal hits plus an extra die call must still play player_dies only once and
		// leave health at 0.
		p.die();
		Engine.step(20);
		Assert.Equal(0, p.health);
		Assert.Equal(1, count("player_dies"));
		Engine.step(20);
		Assert.Equal(0, count("heartbeat"));
		Assert.False(Level.navigation.isPlayerControlActive);
	}

	[Fact]
	public void pickupsInReachAddAndChooseWeapons() {
		item(Collectable.Type.RIFLE, -4);
		item(Collectable.Type.HEALTHKIT, 6);
		Engine.step();
		// In one frame only the rifle at z -4 is picked up; the healthkit at z 6 is not.
		Assert.Equal((int)Weapon.Type.Rifle, Level.weapon.currentType);
		Assert.Equal(1, count("pickup_item"));
		item(Collectable.Type.SHOTGUN, 2);
		item(Collectable.Type.RIFLE, 2);
		Engine.step(70);
		// The second rifle adds no duplicate entry, and the shotgun becomes the current weapon.
		Assert.Equal(new[] { Weapon.Type.Pistole, Weapon.Type.Rifle, Weapon.Type.Shotgun }, Level.weapon.availableWeapons);
		Assert.Equal((int)Weapon.Type.Shotgun, Level.weapon.currentType);
		Assert.Equal(10, p.health);
		Assert.Single(Object.FindObjectsOfType(typeof(Collectable)));
	}

	[Fact]
	public void walkingBobsTheHeadAndStopsAtStandingHeight() {
		p.walkingStart();
		Engine.step(15);
		Assert.Equal(1.8f, Level.camera.transform.localPosition.y, 2);
		Engine.step(15);
		// The bob rises to 1.8 at 15 frames and comes back to the 1.6 standing height at 30.
		Assert.Equal(1.6f, Level.camera.transform.localPosition.y, 2);
		Engine.step(7);
		p.walkingStop();
		Engine.step(30);
		Assert.Equal(1.6f, Level.camera.transform.localPosition.y, 3);
	}
}
