/*
 * Builds zombie prefabs in code and checks spawning, walking, skull throws, attacks, limb loss,
 * crawling, death scoring and path switching. asset makes a prefab asset. clips and parts give it
 * animation clips and named body-part children. prefab assembles a Zombie whose six sub-mesh
 * materials map to body parts. zombie instantiates it facing the origin. hit sends msgHit the way
 * a shot on a zone's collider would. until steps up to 1000 frames for a condition and fails if it
 * never holds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ZombieTest : EngineTest {
	internal static GameObject asset(string name, params System.Type[] types) {
		var g = Level.make(name, null);
		Engine.makeAsset(g);
		foreach (var t in types) g.AddComponent(t);
		return g;
	}

	internal static void clips(GameObject g, string names) {
		var a = g.AddComponent<Animation>();
		foreach (var n in names.Split(' ')) a.AddClip(new AnimationClip(n, 1), n);
	}

	internal static void parts(GameObject g, string names) {
		// Every part sits 1 above its parent.
		foreach (var n in names.Split(' ')) Level.make(n, g.transform).transform.localPosition = new Vector3(0, 1, 0);
	}

	internal static GameObject skull() {
		var s = asset("Skull", typeof(SphereCollider));
		var k = s.AddComponent<Skull>();
		k.speed = 10; k.lifetime = 3; k.sqHitDistance = 4; k.damage = 1;
		return s;
	}

	internal static GameObject prefab(int skulls) {
		var g = asset("Zombie");
		clips(g, "base crawl crawlattack crawlhit crawldie die fall walk attack hit throw");
		g.AddComponent<SkinnedMeshRenderer>().materials = new Material[6];
		parts(g, "hip head lower_arm_L lower_arm_R lower_leg_L lower_leg_R hand_L");
		var z = g.AddComponent<Zombie>();
		// One entry per material slot (6), linking sub-meshes to body parts.
		z.subMeshBodyPartAssignments = new List<int> { 0, 1, 2, 3, 4, 5 };
		// A copy of this material, named "hidden (Instance)", replaces a lost limb's slot.
		z.dontDraw = new Material((Shader)null) { name = "hidden" };
		z.blood = asset("Blood");
		z.skullPrefab = skull();
		z.skullCount = skulls;
		z.moveSpeed = 2; z.rotateSpeed = 90;
		return g;
	}

	internal static Zombie zombie(Vector3 at, int skulls = 0) {
		// LookRotation(-at) turns the zombie to face the origin.
		return ((GameObject)Object.Instantiate(prefab(skulls), at, Quaternion.LookRotation(-at))).GetComponent<Zombie>();
	}

	static void path(string name, params Vector3[] nodes) {
		Level.make(name, null, typeof(VisualPath)).GetComponent<VisualPath>().nodes.AddRange(nodes);
	}

	static void hit(Zombie z, string zone) {
		// Searches below the named part for its sphere collider and reports the hit from there.
		var s = z.gameObject.findChildByNameDeep(zone).findComponentDeep<SphereCollider>();
		s.gameObject.SendMessageUpwards("msgHit", new Hit { hitInfo = s, damage = 1, position = s.transform.position });
	}

	internal static void until(System.Func<bool> done) {
		// The loop stops as soon as done holds. The assert after it fails the test if 1000 steps
		// were not enough.
		for (int i = 0; i < 1000 && !done(); i++) Engine.step();
		Assert.True(done());
	}

	static bool playing(Zombie z, string clip) {
		return z.GetComponent<Animation>().IsPlaying(clip);
	}

	[Fact]
	public void spawnedZombiesWalkThrowChaseAttackAndDieOfAHeadshot() {
		Level.load();
		path("p1", new Vector3(0, 0, 20), new Vector3(0, 0, 2));
		var sp = Level.make("spawn", null).AddComponent<SpawnPoint>();
		sp.transform.position = new Vector3(0, 0, 20);
		sp.assetList = new[] { prefab(1) };
		sp.groupName = "z";
		sp.maxZombiesInGroup = 1;
		// Two zombies, at most one alive in the group at a time, spawned 0.1 apart once the path
		// is set.
		sp.zombieCount = 2;
		sp.minInterval = sp.maxInterval = 0.1f;
		Engine.step();
		sp.SendMessage("replacePathNameAndActivate", "p1");
		Engine.step(30);
		var z = GameObjectGroups.instance.getComponentsInGroup<Zombie>("z").GetEnumerator();
		Assert.True(z.MoveNext());
		var zombie = z.Current;
		// One spawned, so one remains.
		Assert.Equal(1, sp.zombieCount);
		Assert.Equal(Zombie.State.MOVING, zombie.state);
		Assert.True(playing(zombie, "walk"));
		Assert.True(zombie.transform.position.z < 20);
		until(() => Level.player.health < 10);
		// A thrown skull costs 1 health (10 to 9) while the zombie is still beyond z 3.
		Assert.Equal(9, Level.player.health);
		Assert.True(zombie.transform.position.z > 3);
		until(() => zombie.state == Zombie.State.ATTACKING);
		until(() => Level.player.health < 9);
		Assert.True(playing(zombie, "attack"));
		Data.instance.combo = 4;
		hit(zombie, "head");
		Assert.Equal(Zombie.State.DEAD, zombie.state);
		Assert.True(playing(zombie, "die"));
		// With combo 4 this headshot scores 14, where the hip kill in the next test scores 10.
		Assert.Equal(14, Data.instance.score);
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.HEAD));
		Assert.Equal(1, Data.instance.achievements.statusHeadshot);
		Engine.step();
		Assert.NotNull(Object.FindObjectOfType(typeof(Billboard)));
		Engine.step(88);
		// The body stays for 88 more steps and is gone within 10 after that. Its death frees the
		// group, so the last zombie spawns.
		Assert.True(zombie);
		Assert.Equal(1, sp.zombieCount);
		Engine.step(10);
		Assert.False(zombie);
		Assert.Equal(0, sp.zombieCount);
		Assert.Equal(1, GameObjectGroups.instance.countComponentsInGroup<Zombie>("z"));
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void limbsVanishLegsMakeItCrawlAndTriggersRaisedInAHitAreHandledAfterIt() {
		Level.load();
		path("p", new Vector3(0, 0, 30), new Vector3(0, 0, 40));
		var z = zombie(new Vector3(0, 0, 30));
		Engine.step();
		z.followPath("p", new Vector3(0, 0, 40));
		Engine.step(10);
		hit(z, "lower_arm_L");
		var arm = z.gameObject.findChildByNameDeep("lower_arm_L").findComponentDeep<SphereCollider>();
		SphereCollider c; float d;
		// Casting from 5 in front of the arm's centre no longer hits the lost arm.
		Assert.True(z.raycast(arm.transform.TransformPoint(arm.center) - new Vector3(0, 0, 5), Vector3.forward, out c, out d));
		Assert.NotEqual("lower_arm_L", c.name);
		var m = z.GetComponent<SkinnedMeshRenderer>();
		Assert.Equal("hidden (Instance)", m.materials[2].name);
		// Slot 2 is hidden. Slot 3, still the null set by prefab, shows that only the hit limb
		// changed.
		Assert.Null(m.materials[3]);
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.ARM_LEFT));
		Assert.True(playing(z, "hit"));
		Assert.Equal(2, z.health);
		hit(z, "lower_leg_R");
		Assert.Equal(Zombie.State.MOVING, z.state);
		Assert.True(playing(z, "crawl"));
		Assert.False(playing(z, "crawlhit"));
		// Losing a leg makes it crawl at 0.6 with no crawlhit animation.
		Assert.Equal(0.6f, z.GetComponent<FollowPath>().moveSpeed, 4);
		Assert.Equal("hidden (Instance)", m.materials[5].name);
		hit(z, "hip");
		Assert.Equal(Zombie.State.DEAD, z.state);
		Assert.True(playing(z, "crawldie"));
		Assert.Equal(10, Data.instance.score);
		Assert.Equal(1, Data.instance.stats.getHits(Stats.Field.BODY));
		Assert.Equal(0, Data.instance.achievements.statusHeadshot);
		// followPath after death leaves it DEAD.
		z.followPath("p", new Vector3(0, 0, 40));
		Assert.Equal(Zombie.State.DEAD, z.state);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}

	[Fact]
	public void followPathIsIgnoredBeforeStartAndWhileMovingSwitchesToTheNewPath() {
		Level.load();
		path("a", new Vector3(0, 0, 30), new Vector3(10, 0, 30));
		path("b", new Vector3(0, 0, 30), new Vector3(0, 0, 36));
		var z = zombie(new Vector3(0, 0, 30));
		z.followPath("a", new Vector3(10, 0, 30));
		Engine.step(15);
		// followPath before the first step is ignored: after 15 steps the zombie has not moved.
		Assert.Equal(Zombie.State.IDLE, z.state);
		Assert.Equal(new Vector3(0, 0, 30), z.transform.position);
		z.followPath("a", new Vector3(10, 0, 30));
		Engine.step(15);
		Assert.True(z.transform.position.x > 0.5f);
		// Switching paths midway finishes at the end of b and turns to chasing.
		z.followPath("b", new Vector3(0, 0, 36));
		until(() => z.state != Zombie.State.MOVING);
		Assert.Equal(Zombie.State.CHASING, z.state);
		Assert.True((z.transform.position - new Vector3(0, 0, 36)).magnitude < 0.2f);
		hit(z, "lower_leg_L");
		var at = z.transform.position;
		Engine.step(10);
		Assert.Equal(Zombie.State.CHASING, z.state);
		// Losing a leg while chasing slows it to 0.1–0.2 over 10 steps.
		Assert.InRange((z.transform.position - at).magnitude, 0.1f, 0.2f);
	}

	[Fact]
	public void aReusedSkullIsRestartedFromItsNewThrow() {
		Level.load();
		// A zombie with two skulls, so a thrown skull can be reused for the second throw.
		zombie(new Vector3(0, 0, 10), 2);
		until(() => Skull.activeSkulls.Count > 0);
		var s = Skull.activeSkulls[0];
		until(() => !s.gameObject.activeSelf);
		Assert.Equal(9, Level.player.health);
		until(() => s.gameObject.activeSelf);
		Engine.step();
		Assert.Same(s, Assert.Single(Skull.activeSkulls));
		// The reused skull is the only active one and restarts near the zombie (z > 8). It hits
		// again, taking health from 9 to 8.
		Assert.True(s.transform.position.z > 8);
		until(() => !s.gameObject.activeSelf);
		Assert.Equal(8, Level.player.health);
	}
}
