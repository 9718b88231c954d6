/*
 * Wraps PlayerPrefs behind a Field enum. Each field maps to a fixed key by its enum position, and
 * bools are stored as int 1 or 0. setupDefault writes a starting value for every field, and the
 * typed getters read them back with PlayerPrefs defaults for missing keys.
 */
using UnityEngine;

using System;
using System.Text;

public class UserPrefs : MonoBehaviour
{
	public enum Field { SETUP, GIROSCOPE, MUSIC, SOUNDFX, LEVEL, HIGHSCORE, SFX, STATS, ACHIEVEMENT }
	/// <summary>
	/// Keys are looked up by the Field's int value, so this order must match the enum; SFX is
	/// stored under "fog", and changing a key string would leave values already saved under the old
	/// key unread.
	/// </summary>
	static string[] field_names = { "setup", "giroscope", "music", "soundfx", "level", "highscore", "fog", "stats", "achievment"};
	
	public static void setupDefault() {
		setValue (Field.GIROSCOPE, false);
		setValue (Field.MUSIC, true);
		setValue (Field.SOUNDFX, true);
		setValue (Field.SETUP, true);
		setValue (Field.LEVEL, 0);
		// Empty strings make the Highscore and Stats constructors treat their data as absent, and
		// Stats then seeds zeros and saves.
		setValue (Field.HIGHSCORE, String.Empty);
		setValue (Field.SFX, true);
		setValue (Field.STATS, String.Empty);
		setValue (Field.ACHIEVEMENT, String.Empty);
	}
	
	public static void log() {
		Debug.Log ("SETUP: " + getBool (Field.SETUP) +
			"\nGIROSCOPE: " + getBool (Field.GIROSCOPE) +
			"\nMUSIC: " + getBool (Field.MUSIC) +
			"\nSOUNDFX: " + getBool (Field.SOUNDFX) +
			"\nLEVEL: " + getInt (Field.LEVEL) +
		   	"\nSFX: " + getBool(Field.SFX));
	}
	
	public static void setValue(Field f, bool val) { PlayerPrefs.SetInt(field_names[(int)f], val ? 1 : 0); }
	public static void setValue(Field f, int val) { PlayerPrefs.SetInt(field_names[(int)f], val); } 
	public static void setValue(Field f, float val) { PlayerPrefs.SetFloat(field_names[(int)f], val); }
	public static void setValue(Field f, string val) { PlayerPrefs.SetString(field_names[(int)f], val); }
	
	/// <summary>
	/// Any stored int other than 1, including the default 0 for a missing key, reads as false.
	/// </summary>
	public static bool getBool(Field f) { return PlayerPrefs.GetInt(field_names[(int)f]) == 1; }
	public static int getInt(Field f) { return PlayerPrefs.GetInt(field_names[(int)f]); }
	public static float getFloat(Field f) { return PlayerPrefs.GetFloat(field_names[(int)f]); }
	public static string getString(Field f) { return PlayerPrefs.GetString(field_names[(int)f]); }
}
