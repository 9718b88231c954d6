using UnityEngine;

/// <summary>
/// TESTS_RAY
/// </summary>
public class TESTS_RAY : MonoBehaviour {

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Requires Data.instance to be set before this Start runs.
		Debug.Log(Data.instance.achievements.statusCombo);
		Debug.Log(Data.instance.achievements.statusHeadshot);
		Debug.Log(ListHelper.ToStringContent(Data.instance.achievements.statusListAlice));
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
	}
}
