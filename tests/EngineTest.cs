using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on an empty world: the engine stand-in is one static world.
public abstract class EngineTest {
	protected EngineTest() {
		Engine.reset();
		Data.reset();
	}
}
