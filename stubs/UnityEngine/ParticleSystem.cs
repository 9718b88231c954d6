// Stand-in for Unity's ParticleSystem: counts the particles it is told to emit, none are simulated.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public float emissionRate { get; set; } = 10f;

		// stand-in: how many particles Emit was asked for in all
		public int emittedCount { get; private set; }

		public void Emit(int count) {
			emittedCount += count;
		}
	}
}
