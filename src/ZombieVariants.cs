using UnityEngine;

/// <summary>
/// Manages the ramdom variants of the Zombies
/// </summary>
public class ZombieVariants : MonoBehaviour {
	/// <summary>
	/// Possible offsets to select a random texture variant.
	/// </summary>
	private Vector2[] _offsets = {new Vector2(0f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 1f)};

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Requires a "zombie" child with an "Armature/hip" path and a renderer, or Start throws.
		Transform hip = transform.Find("zombie").Find("Armature/hip");
		Material[] materials = hip.renderer.materials;

		// The float overload of Random.Range includes both ends, so size is uniform between 90%
		// and 100%.
		Vector3 _scale = Vector3.one * Random.Range(0.9f , 1f);

		transform.localScale = _scale;

		for (int i = 0; i < materials.Length; ++i) {
			// The int overload excludes the upper bound, so 0..3 picks one of the four offsets;
			// each material gets its own pick.
			materials[i].SetTextureOffset("_MainTex", _offsets[Random.Range(0, 4)]);
		}

		hip.renderer.materials = materials;
	}
}
