using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on an empty world: the engine stand-in is one static world, and the scripts'
// static state that outlives a scene (a fade cut short, a sign-in) starts again too.
public abstract class EngineTest {
	protected EngineTest() {
		Engine.reset();
		Data.reset();
		set(typeof(BlackFade), "_isFading", false);
		SocialWrapper.isAuthenticate = false;
	}

	// Sets a field that a scene file would fill in; a Type sets a static one.
	public static void set(object o, string field, object value) {
		var flags = BindingFlags.Public | BindingFlags.NonPublic | (o is System.Type ? BindingFlags.Static : BindingFlags.Instance);
		var type = o as System.Type ?? o.GetType();
		type.GetField(field, flags).SetValue(o is System.Type ? null : o, value);
	}
}
