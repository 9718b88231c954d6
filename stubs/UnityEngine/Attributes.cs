// Stand-in for Unity's script attributes: RequireComponent (honoured by AddComponent) and SerializeField.
using System;

namespace UnityEngine {
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	public sealed class SerializeField : Attribute {
	}
}
