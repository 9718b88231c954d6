/*
 * Shows a download screen while fetching each scene bundle listed in Defines, then loads the
 * bootstrap scene. Start lays out the same rects as SceneLoader and starts the download coroutine.
 * That coroutine updates progress, which OnGUI draws each frame. On a download error it logs and
 * stops, and the screen stays up.
 */
using UnityEngine;
using System.Collections;

public class ScenePreloader : MonoBehaviour {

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
	
	public float progress = 0;
	
	// Use this for initialization
	void Start () {
				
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

		StartCoroutine(coDownloadNecessaryContentAndContinue());
	}

	IEnumerator coDownloadNecessaryContentAndContinue(){
		
		float fileCount = Defines.ASSET_BUNDLE_SCENES.Length; // because it is addictive with content
		float fileIndex = 0;
		
		foreach(string levelName in Defines.ASSET_BUNDLE_SCENES){
			
			
			string url = string.Format( "http://downloads.example/szh-asset-bundles/streamed-android-v{1}-{0}.unity3d", levelName, Defines.ASSET_BUNDLE_VERSION);
			
			Debug.Log(string.Format("download {0}", url));
			
			// Downloads go through Unity's versioned cache, so a bundle already cached under
			// ASSET_BUNDLE_VERSION is not fetched again.
			WWW www = WWW.LoadFromCacheOrDownload(url, Defines.ASSET_BUNDLE_VERSION);
			while(www != null && !www.isDone){
				// Each file gets an equal share of the bar. With 4 files and the second one half
				// done, progress is 0.25 + 0.25 × 0.5 = 0.375, shown as 37%.
				progress = fileIndex*1.0f/fileCount + (1.0f/fileCount) * www.progress;
				yield return null;
			}
			if(www.error != null){
				Debug.LogError(www.error);
				yield break;
			}
			fileIndex++;
		}
		
		// This line is also reached with an empty scene list, which skips the loop entirely.
		progress = 1;
			
		Application.LoadLevel("bootstrap");
	}
	
	public void OnGUI(){
		
		GUI.DrawTexture(_rect_bg, bg);
		
		float guiScale = Screen.height / 640f;
		GUI.matrix = Matrix4x4.TRS(new Vector3((Screen.width - (_rect_loading.width * guiScale)) * 0.5f, (Screen.height- (_rect_loading.height * guiScale))  * 0.5f, 0), Quaternion.identity, new Vector3(guiScale, guiScale, guiScale));
		
		GUI.Label(_rect_headline, "Downloading", customGuiStyleTFstats);

		GUI.Label(_rect_loading, ((int)(100 * progress)) + "%", customGuiStyle);
		
		GUI.Label(_rect_stats, "Because not all levels fit into the initial application download\nwe need to download the remaining ones.\nDepending on your internet connection this will take a moment.\n");
	}
}
