/*
 * Loads a scene behind an interim loading screen that shows hit statistics. Callers use the static
 * loadLevel, which stores the target name and switches to the sceneLoader scene. The instance in
 * that scene reads the name in Start, builds the stats text and layout once, and loads the target
 * asynchronously. OnGUI draws the progress each frame.
 */
using UnityEngine;

/// <summary>
///  this loades the next level from within a small loading screen
/// </summary>
public class SceneLoader : MonoBehaviour {
	
	/// <summary>
	/// This is static so it survives the switch to the loading scene. It stays null if that scene
	/// opens without a loadLevel call.
	/// </summary>
	private static string nameToLoad = null;
	public static void loadLevel(string name){
		nameToLoad = name;
		Application.LoadLevel("sceneLoader");
	}

	public GUIStyle customGuiStyle;
	public GUIStyle customGuiStyleTFleft;
	public GUIStyle customGuiStyleTFright;
	public GUIStyle customGuiStyleTFstats;

	public Texture2D bg;

	private Rect _rect_headline;
	private Rect _rect_loading;
	private Rect _rect_stats;
	private Rect _rect_line;
	private Rect _rect_field_left;
	private Rect _rect_field_right;
	private Rect _rect_bg;


	public AsyncOperation asyncOperationLoading = null;
	
	string _stats_left;
	string _stats_right;
	bool _isDownloading = false;
	
	// Use this for initialization
	public void Start () {
		
		// Collects garbage and unloads unreferenced assets before the next scene is loaded.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		
		_stats_left = "HEAD\n";
		_stats_left += "BODY\n";
		_stats_left += "ARM\n";
		_stats_left += "LEG\n";
		_stats_left += "SKULL";
		
		_stats_right = Data.instance.stats.getHits(Stats.Field.HEAD) + "\n";
		_stats_right += Data.instance.stats.getHits(Stats.Field.BODY) + "\n";
		// Left and right arm hits are summed into one ARM row, and leg hits are summed the same
		// way, matching the labels above.
		_stats_right += (Data.instance.stats.getHits(Stats.Field.ARM_LEFT) + Data.instance.stats.getHits(Stats.Field.ARM_RIGHT)) + "\n";
		_stats_right += (Data.instance.stats.getHits(Stats.Field.LEG_LEFT) + Data.instance.stats.getHits(Stats.Field.LEG_RIGHT)) + "\n";
		_stats_right += (Data.instance.stats.getHits(Stats.Field.SKULL)) + "";
		
		

		// The rects sit in a reference block 400 high. The headline is at y 0, the percentage at
		// 55, STATS at 190, the dotted line at 208 and the two stat columns at 253. The columns
		// meet at the screen's horizontal centre.
		_rect_loading = new Rect(0, 55, Screen.width, 400);
		_rect_headline = _rect_loading;
		_rect_headline.y = 0;
		_rect_stats = _rect_loading;
		_rect_stats.y +=135;
		_rect_line = _rect_stats;
		_rect_line.y +=18;
		
		_rect_field_left = _rect_line;
		_rect_field_left.x = Screen.width * 0.5f - 210;
		_rect_field_left.y +=45;
		_rect_field_left.width = 210;
		
		_rect_field_right = _rect_field_left;
		_rect_field_right.x = Screen.width * 0.5f;
		_rect_field_right.width = 190;
		
		_rect_bg = new Rect(0, 0, Screen.width, Screen.height);

		StartCoroutine(loadLevelRoutine(nameToLoad));
	}


	System.Collections.IEnumerator loadLevelRoutine(string name){

		if(name == null){
			Debug.LogError("nameToLoad missing");
			yield break;
		}
		
		asyncOperationLoading = Application.LoadLevelAsync(name);
		yield return(asyncOperationLoading);
		
		// Falls back to the main menu when LoadLevelAsync returned no operation.
		if(asyncOperationLoading == null){
			Application.LoadLevel("mainmenu");
		}	
	}

	public void OnGUI(){

		GUI.DrawTexture(_rect_bg, bg);

		// Scales the GUI to a 640-pixel-high design and centres the block vertically. At a screen
		// height of 1280 the scale is 2, so the block is 800 pixels high and starts 240 pixels
		// down.
		float guiScale = Screen.height / 640f;
		GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width - (_rect_loading.width * guiScale)) * 0.5f, (Screen.height- (_rect_loading.height * guiScale))  * 0.5f, 0), Quaternion.identity, new Vector3(guiScale, guiScale, guiScale));
		
		GUI.Label(_rect_headline, _isDownloading ? "Downloading" : "Loading", customGuiStyleTFstats);
		
		if (asyncOperationLoading != null) {
			GUI.Label(_rect_loading, ((int)(100 * asyncOperationLoading.progress)) + "%", customGuiStyle);
		}else{
			GUI.Label(_rect_loading, "0%", customGuiStyle);
		}
		
		GUI.Label(_rect_stats, "STATS", customGuiStyleTFstats);
		GUI.Label(_rect_line, "..................", customGuiStyleTFstats);
		GUI.Label(_rect_field_left, _stats_left, customGuiStyleTFleft);
		GUI.Label(_rect_field_right, _stats_right, customGuiStyleTFright);
	}
}
