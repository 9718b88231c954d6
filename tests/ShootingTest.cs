/*
 * Drives the weapon through a loaded level frame by frame and checks hits, ammo, combo and the
 * sounds played. Each test calls start first so Level.weapon exists. box puts colliders on the
 * line of sight, and fire presses and releases the trigger around one step. Later assertions rely
 * on the state earlier ones leave behind, such as the weapon switched, ammo spent and combo built,
 * so their order matters.
 */
using UnityEngine;
using Xunit;

public class ShootingTest : EngineTest {
	/// <summary>
	/// Counts msgHit messages, so hits tells how many bullets or pellets reached this object.
	/// </summary>
	public class Target : MonoBehaviour {
		public int hits;
		void msgHit(Hit hit) { hits++; }
	}

	/// <summary>
	/// Valid only after start has loaded the level.
	/// </summary>
	static Weapon w { get { return Level.weapon; } }

	// A box of the given size at z on the line of sight (the camera sits at 0, 1.6, 0, facing +z).
	static GameObject box(float z, float size) {
		var g = Level.make("box", null, typeof(BoxCollider), typeof(Target));
		g.transform.position = new Vector3(0, 1.6f, z);
		// Only x and y are scaled; a size of 20 is wide enough that the tests expect every shotgun
		// pellet to land on it.
		g.transform.localScale = new Vector3(size, size, 1);
		return g;
	}

	static void fire() {
		w.fireStart();
		// The step between press and release lets the weapon take the shot. The release matters
		// because the pistol fires only once per press (see reloadAndChangeWaitForTheirTime).
		Engine.step();
		w.fireReleased();
	}

	static void start() {
		Level.load();
		Engine.step();
	}

	[Fact]
	public void shotsHitWhatIsAimedAtAndSpendBullets() {
		start();
		var t = box(10, 20).GetComponent<Target>();
		// One pistol shot gives one hit, takes slot 0 from 12 to 11 and starts the combo at 1.
		fire();
		Assert.Equal(1, t.hits);
		Assert.Equal(11, w.currentBullets[0]);
		Assert.Equal(1, Data.instance.combo);
		Assert.Contains("shoot0", Level.playing());

		w.addWeapon(Weapon.Type.Shotgun);
		Engine.step();
		Assert.Equal((int)Weapon.Type.Shotgun, w.currentType);
		Assert.Contains("gun_switch", Level.playing());
		// The 30 steps let the switch finish before firing. One shotgun shot adds 5 hits (1 to 6)
		// and spends one shell, leaving 3 in slot 1.
		Engine.step(30);
		fire();
		Assert.Equal(6, t.hits);
		Assert.Equal(3, w.currentBullets[1]);

		w.addWeapon(Weapon.Type.Rifle);
		Engine.step(31);
		// The rifle keeps firing while held: 30 steps spend 10 rounds (30 to 20), about one shot
		// every third step, and add 10 hits (6 to 16).
		for (int i = 0; i < 30; i++) {
			w.fireStart();
			Engine.step();
		}
		Assert.Equal(20, w.currentBullets[2]);
		Assert.Equal(16, t.hits);
		Assert.Contains("shoot2", Level.playing());
		Assert.Equal(12, Data.instance.combo);

		// A Wall at z 5 stands in front of the target, so the shot misses it. The combo falls to
		// 0, and the best run of 12 is kept in statusCombo.
		box(5, 20).AddComponent<Wall>();
		Engine.step();
		w.fireStart();
		Engine.step();
		Assert.Equal(16, t.hits);
		Assert.Equal(0, Data.instance.combo);
		Assert.Equal(12, Data.instance.achievements.statusCombo);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void reloadAndChangeWaitForTheirTime() {
		start();
		w.change(true);
		Assert.True(w.canFire);
		// With the pistol empty, a trigger press starts a reload and clears canFire instead of
		// firing.
		w.currentBullets[0] = 0;
		w.fireStart();
		Assert.False(w.canFire);
		Assert.Contains(Level.playing(), n => n.StartsWith("reload"));
		w.addWeapon(Weapon.Type.Rifle);
		// A weapon added during a reload waits for it. After 13 steps nothing has changed; after
		// 16 the magazine holds 12, and only then is the rifle (type 2) selected.
		Engine.step(13);
		Assert.Equal(0, w.currentBullets[0]);
		Assert.Equal(0, w.currentType);
		Engine.step(3);
		Assert.Equal(12, w.currentBullets[0]);
		Assert.Equal(2, w.currentType);
		w.fireStart();
		// Without a step, fireStart spends no rifle round.
		Assert.Equal(30, w.currentBullets[2]);
		Engine.step(31);
		w.change(false);
		Engine.step(31);
		Assert.Equal(0, w.currentType);
		// Holding for 5 steps fires the pistol only once (12 to 11). The release plus fire then
		// takes it to 10.
		for (int i = 0; i < 5; i++) {
			w.fireStart();
			Engine.step();
		}
		Assert.Equal(11, w.currentBullets[0]);
		w.fireReleased();
		fire();
		Assert.Equal(10, w.currentBullets[0]);
	}

	/// <summary>
	/// A skull that deposits itself in the shared ObjectRecycler. followThis is its own object, and
	/// a lifetime and follow time of 100 keep it in place for the test.
	/// </summary>
	static GameObject skull(float z) {
		var g = Level.make("skull", null, typeof(SphereCollider), typeof(ObjectRecyclerDepositMe));
		g.transform.position = new Vector3(0, 1.6f, z);
		g.GetComponent<ObjectRecyclerDepositMe>().tag = "skull";
		g.GetComponent<ObjectRecyclerDepositMe>().recycler = ObjectRecycler.instance;
		var s = g.AddComponent<Skull>();
		s.followThis = g;
		s.initialFollowTime = s.lifetime = 100;
		s.player = Level.player;
		return g;
	}

	[Fact]
	public void spheresAreHitOnlyBeforeTheNearestCollider() {
		start();
		var g = skull(8);
		var wall = box(5, 20);
		wall.AddComponent<Wall>();
		Engine.step();
		fire();
		// The wall at 5 shields the skull at 8, so it stays active.
		Assert.True(g.activeSelf);
		Object.Destroy(wall);
		var t = box(10, 20).GetComponent<Target>();
		Engine.step();
		fire();
		// Without the wall the skull is hit and deactivated. It also stops the shot, so the target
		// at 10 behind it gets no hit.
		Assert.False(g.activeSelf);
		Assert.Equal(0, t.hits);
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.SKULL));
		Assert.Contains("hit_skull", Level.playing());
	}

	[Fact]
	public void nothingBehindThePlayerOrBehindAWallIsHit() {
		start();
		// Zombies at z -6, 9 and 15 and a skull at -3 test both directions along the ray. The wall
		// at 4 blocks the first shot.
		var behind = ZombieTest.zombie(new Vector3(0, 0.6f, -6));
		var far = ZombieTest.zombie(new Vector3(0, 0.6f, 15));
		var ahead = ZombieTest.zombie(new Vector3(0, 0.6f, 9));
		var g = skull(-3);
		var wall = box(4, 20);
		wall.AddComponent<Wall>();
		Engine.step();
		fire();
		Assert.True(g.activeSelf);
		Assert.Equal(3, behind.health);
		Assert.Equal(3, ahead.health);
		Object.Destroy(wall);
		Engine.step(30);
		fire();
		// Once the wall is gone, only the nearest zombie ahead loses health; the one at 15 keeps
		// all 3.
		Assert.True(ahead.health < 3);
		Assert.Equal(3, far.health);
	}
}
