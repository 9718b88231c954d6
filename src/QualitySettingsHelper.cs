using UnityEngine;

public static class QualitySettingsHelper {
	/// <summary>
	/// Selects the quality level with the given name; an unknown name leaves the level as it is.
	/// </summary>
	public static void SetQualityByName(string name) {
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names[i] == name) {
				QualitySettings.SetQualityLevel(i);
				return;
			}
		}
		Debug.LogWarning("no quality level named " + name);
	}
}
