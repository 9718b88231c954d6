/*
 * Makes sure a GameObject named singletonGameObjectName exists, checking on Awake and after every
 * level load. If the name isn't found, it loads the prefab from Resources, instantiates it and
 * renames it so later checks find it. The copy is kept across loads unless destroyOnLoad is set.
 */
using UnityEngine;



public class PrefabSingleton : MonoBehaviour {
	public string singletonGameObjectName;
	public string prefabResouceName;
	public bool destroyOnLoad = false;

	void CheckForSingleton(){
        GameObject singletonObject = GameObject.Find(singletonGameObjectName);

		if(singletonObject == null){
				var prefab = Resources.Load(prefabResouceName) as GameObject;
				singletonObject = Instantiate(prefab) as GameObject;
				singletonObject.name = singletonGameObjectName;
				
				if(this.destroyOnLoad == false){
					DontDestroyOnLoad(singletonObject);
				}
		}
	}
	
	void Awake () {
		CheckForSingleton();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
    void OnLevelWasLoaded(int level)
    {
		CheckForSingleton();
    }
}
