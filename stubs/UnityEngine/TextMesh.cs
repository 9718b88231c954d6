// Stand-in for Unity's TextMesh: holds the text it would show.
namespace UnityEngine {
	public class TextMesh : Component {
		public string text { get; set; } = "";
	}
}
