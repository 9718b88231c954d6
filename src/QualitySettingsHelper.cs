/*
 * Sets the quality level whose name matches exactly; an unknown name changes nothing.
 */
using UnityEngine;

public static class QualitySettingsHelper {
	public static void SetQualityByName(string name) {
		string[] names = QualitySettings.names;
		for (int i = 0; i < names.Length; i++) {
			if (names[i] == name)
				QualitySettings.SetQualityLevel(i);
		}
	}
}
