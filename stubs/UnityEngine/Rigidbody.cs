// Stand-in for Unity's Rigidbody: marks its object (and the colliders below it) as a body for trigger contacts; nothing moves it.
namespace UnityEngine {
	public class Rigidbody : Component {
		public bool isKinematic;
	}
}
