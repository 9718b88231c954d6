/*
 * Gives each child a random size from 0.9 to 1.0, mirrored on x half the time, and gives every
 * material on its hip renderer one of four texture offsets.
 */
using UnityEngine;

public class TestZombieVariants : MonoBehaviour {
	Vector2[] _offsets = new Vector2[] {new Vector2(0, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 1) };

	// Use this for initialization
	void Start () {
	
		for (int i=0; i < transform.GetChildCount(); i++)
		{
			var hip = transform.GetChild(i).GetChild(0).Find("Armature/hip");
			Material[] materials = hip.renderer.materials;
			var size =  Vector3.one * Random.Range(0.9f, 1.0f);
			// The integer Random.Range(0, 2) yields 0 or 1, so mirroring happens half the time.
			size.x *=  Random.Range(0, 2) == 1 ? 1 : -1;
			transform.GetChild(i).localScale = size;
			for (int j=0; j < materials.Length; j++)
			{
				materials[j].SetTextureOffset("_MainTex", _offsets[Random.Range(0, 4)]);
			}
			// Assigning the edited array back applies the offsets to the renderer.
			hip.renderer.materials = materials;
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
