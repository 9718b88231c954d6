/*
 * Builds one level-like scene by hand, with a camera rig, HUD camera, billboards, a UFO,
 * particles, labels, transform helpers and zombie variants, then steps frames and checks each
 * effect at 15, 45 and 105 frames. EffectsProbe counts the messages it receives. The helpers go,
 * rend, near and hip build bare objects, renderers with fresh materials and fuzzy vector checks,
 * and SceneEffectsRulesTest uses them too.
 */
using UnityEngine;
using Xunit;

public class EffectsProbe : MonoBehaviour {
	public int n;
	void OnScreenResolutionChanged() { n++; }
	void reached() { n++; }
}

public class SceneEffectsTest : EngineTest {
	static readonly Vector2[] quarters = { new Vector2(0, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 1) };

	internal static GameObject go(string name, Transform parent = null) {
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		return g;
	}

	internal static Renderer rend(GameObject g, int n = 1) {
		var r = g.AddComponent<Renderer>();
		var m = new Material[n];
		for (int i = 0; i < n; i++) m[i] = new Material((Shader)null);
		r.materials = m;
		return r;
	}

	internal static void near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		// Compares by distance rather than component by component, and prints both vectors on
		// failure.
		Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);
	}

	static Renderer hip(Transform t) {
		return rend(go("hip", go("Armature", go("zombie", t).transform).transform), 2);
	}

	static void variant(Vector3 scale, Renderer hip) {
		Assert.InRange(Mathf.Abs(scale.x), 0.9f, 1f);
		// The x scale may be negative, but its size lies between 0.9 and 1, and y must match that
		// size.
		Assert.Equal(Mathf.Abs(scale.x), scale.y);
		Assert.All(hip.materials, m => Assert.Contains(m.GetTextureOffset("_MainTex"), quarters));
	}

	[Fact]
	public void effectsOfALevelSceneRunTogether() {
		var rig = go("PrefCamera");
		rig.transform.position = new Vector3(2, 0, 0);
		var cam = go("Camera", rig.transform).AddComponent<Camera>();
		// Rotating the rig 90 degrees about y makes the camera at (2, 1.5, 0) look along +x.
		rig.transform.rotation = Quaternion.Euler(0, 90, 0);
		cam.gameObject.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 1.5f, 0);
		var hud = go("HudCamera").AddComponent<Camera>();
		hud.transform.position = new Vector3(0, 100, 0);
		var marks = new Billboard[2];
		for (int i = 0; i < 2; i++) {
			var g = go("marker");
			rend(go("icon", g.transform));
			marks[i] = g.AddComponent<Billboard>();
			marks[i].hudCamera = hud;
			marks[i].worldCamera = cam;
			// Marker 0 at x 12 is ahead of the camera and marker 1 at x -8 is behind it, which
			// decides which icon is shown.
			marks[i].positionInWorld = new Vector3(i == 0 ? 12 : -8, 2.5f, 1);
		}

		go("Audio").AddComponent<AudioManager>();
		var ufo = go("ufo");
		ufo.transform.position = new Vector3(0, 50, 0);
		var anim = go("model", ufo.transform).AddComponent<Animation>();
		anim.clip = new AnimationClip("fly", 5);
		var uc = ufo.AddComponent<UfoController>();
		var crash = go("UfoCrash");
		crash.transform.position = new Vector3(10, 0, 0);
		set(uc, "crashPosition", crash.transform);
		set(uc, "flyTime", 1f);
		var boom = go("boom").AddComponent<ParticleSystem>();
		uc.particles = boom.gameObject.AddComponent<ParticlesExplosion>();
		var letters = go("PrefParticlesLettersA");
		letters.AddComponent<ParticleSystem>();
		letters.AddComponent<ParticlesLetters>();
		var birds = go("birds").AddComponent<ParticleSystem>();
		birds.gameObject.AddComponent<ParticlesBirds>();

		var water = go("water");
		rend(water);
		water.AddComponent<Water>();
		var bg = go("bg").AddComponent<MainMenuBgLoop>();
		bg.transformA = go("tileA").transform;
		bg.transformA.position = new Vector3(0, 0, -30);
		bg.transformB = go("tileB").transform;
		bg.transformB.position = new Vector3(0, 0, 10);
		bg.car = go("car", bg.transform).transform;
		bg.car.localPosition = new Vector3(0, 0.1f, 1);
		var sign = go("sign");
		sign.AddComponent<Shake>();

		var prefab = new GameObject("PrefLabel3D");
		prefab.AddComponent<Label3D>();
		rend(go("text", prefab.transform)).gameObject.AddComponent<TextMesh>();
		Engine.registerResource("Pref/PrefLabel3D", prefab);
		Label3D.spawnLabelAt("+100", new Vector3(0, 1, 5));

		var ft = go("forced").AddComponent<ForceTransform>();
		ft.transform.position = new Vector3(1, 2, 3);
		ft.forcePositionY = ft.forceRotationZ = true;
		ft.position = new Vector3(0, 5, 0);
		ft.rotation = new Vector3(0, 0, 30);
		var target = go("target");
		var follower = go("follower");
		follower.transform.position = new Vector3(1, 1, 0);
		// The follower is inactive while KeepAlignedTo is added, so the component starts only once
		// alignToThis has been set.
		follower.SetActive(false);
		follower.AddComponent<KeepAlignedTo>().alignToThis = target;
		follower.SetActive(true);
		target.transform.position = new Vector3(0, 0, 10);
		var head = go("headshot").AddComponent<HeadShotAnimation>();
		var bullet = go("trail").AddComponent<BulletTrail>();

		var zombie = go("zombieA");
		var zombieHip = hip(zombie.transform);
		zombie.AddComponent<ZombieVariants>();
		var horde = go("horde");
		var hordeHips = new[] { hip(go("a", horde.transform).transform), hip(go("b", horde.transform).transform) };
		horde.AddComponent<TestZombieVariants>();
		var walker = go("walker");
		var walk = go("model", walker.transform).AddComponent<Animation>();
		walk.AddClip(new AnimationClip("walk", 1), "walk");
		walker.AddComponent<SimpleAnimationController>().animName = "walk";
		var listener = go("hud");
		var probe = listener.AddComponent<EffectsProbe>();
		listener.AddComponent<ScreenResolutionListener>();

		ufo.SendMessage("go");
		letters.SendMessage("fire");
		Engine.step(15);

		// After 15 frames the UFO is about midway between its start at (0, 50, 0) and the crash
		// point at (10, 0, 0) on its one-second flight.
		near(new Vector3(5, 25, 0), ufo.transform.position, 0.5f);
		Assert.True(anim.isPlaying);
		Assert.Equal(0, boom.emittedCount);

		Assert.Equal(10, letters.particleSystem.emittedCount);

		// The water's texture scrolls at half a unit per second of game time.
		Assert.Equal(Time.time * 0.5f, water.renderer.material.GetTextureOffset("_MainTex").x, 3);

		var label = (Label3D)Object.FindObjectOfType(typeof(Label3D));
		var text = label.transform.GetChild(0);
		Assert.Equal("+100", text.GetComponent<TextMesh>().text);
		// The label has risen from its spawn height of 1 to 4.75 and faded to 0.875 alpha.
		Assert.Equal(4.75f, label.transform.position.y, 2);
		Assert.Equal(0.875f, text.renderer.material.color.a, 2);
		Assert.True(Vector3.Dot(label.transform.forward, cam.transform.position - label.transform.position) < 0);

		// Only the y of the position and the z of the rotation are forced, so x and z keep their
		// values of 1 and 3.
		near(new Vector3(1, 5, 3), ft.transform.position);
		Assert.Equal(30f, ft.transform.eulerAngles.z, 2);

		// The follower keeps its (1, 1, 0) offset from the target, which has moved to z 10.
		near(new Vector3(1, 1, 10), follower.transform.position);

		Assert.Equal(6.25f, head.transform.position.y, 2);

		// The trail is 25 units ahead of the camera at (2, 1.5, 0), along its +x view.
		near(new Vector3(27, 1.5f, 0), bullet.transform.position);

		Assert.True(marks[0].transform.GetChild(0).renderer.enabled);
		Assert.False(marks[1].transform.GetChild(0).renderer.enabled);
		Vector3 seen = cam.WorldToScreenPoint(marks[0].positionInWorld), shown = hud.WorldToScreenPoint(marks[0].transform.position);
		// The shown marker sits on the HUD camera's near plane, at the screen point where the
		// world camera sees positionInWorld.
		near(new Vector3(seen.x, seen.y, hud.near), shown, 0.1f);

		variant(zombie.transform.localScale, zombieHip);
		Assert.Equal(zombie.transform.localScale.x, zombie.transform.localScale.z);
		for (int i = 0; i < 2; i++) variant(horde.transform.GetChild(i).localScale, hordeHips[i]);

		Engine.step(30);
		Assert.False(ufo.activeSelf);
		near(crash.transform.position, ufo.transform.position);
		// At the crash point the UFO hides itself and the explosion emits its 30 particles.
		Assert.Equal(30, boom.emittedCount);

		Assert.True(bullet == null);

		Assert.Null(sign.GetComponent<Shake>());
		Assert.InRange(Quaternion.Angle(Quaternion.identity, sign.transform.rotation), 0f, 15f);
		// Shake removes itself when done, leaving a tilt of under 15 degrees that keeps the right
		// axis fixed.
		near(Vector3.right, sign.transform.rotation * Vector3.right);

		near(new Vector3(0, -10, 35), bg.transformA.position, 0.5f);
		// Tile A has moved from z -30 to 35 and dropped to y -10, while tile B has moved from z 10
		// to -5.
		near(new Vector3(0, 0, -5), bg.transformB.position, 0.1f);
		Assert.NotEqual(new Vector3(0, 0.1f, 1), bg.car.localPosition);

		Assert.True(walk.IsPlaying("walk"));
		Assert.Equal(WrapMode.Loop, walk["walk"].wrapMode);

		Engine.step(60);
		Assert.InRange(birds.emittedCount, 5, 20);
		Assert.True(label == null);

		// ScreenResolutionListener sends one message at start and another after SetResolution.
		Assert.Equal(1, probe.n);
		Screen.SetResolution(640, 960, true);
		Engine.step();
		Assert.Equal(2, probe.n);
		Assert.DoesNotContain(Debug.logged, l => l.StartsWith("Error"));
	}
}
