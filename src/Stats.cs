/*
 * Counts hits per body part under string keys, stored as JSON under the STATS preference. The
 * Field enum indexes field_names, so both must keep the same order. addHit changes only memory;
 * save writes the JSON and submits the head count, so counts survive only after save is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stats
{
		public enum Field
		{
				HEAD,
				ARM_LEFT,
				ARM_RIGHT,
				LEG_LEFT,
				LEG_RIGHT,
				BODY,
				SKULL
		};

		/// <summary>
		/// Same order as Field; getHits(int) indexes this array directly, so a value outside 0 to 6
		/// throws IndexOutOfRangeException.
		/// </summary>
		static string[] field_names = { "head", "lower_arm_L", "lower_arm_R", "lower_leg_L", "lower_leg_R", "hip", "skull" };

		private Dictionary<string, int> statsMap = new Dictionary<string, int> (); 

		public Stats ()
		{
				string json = UserPrefs.getString (UserPrefs.Field.STATS);
				if (json != null && json.Length > 0) {
						try {
								var hash = MiniJSON.jsonDecode (json) as Hashtable;
								foreach (DictionaryEntry entry in hash) {
										var key = entry.Key as string;
										var val = entry.Value as string;
										statsMap [key] = int.Parse (val);
								}
						} catch {
								Debug.LogError ("could not parse stats -> reset");
						}
				} else {
						Debug.Log ("first init statsMap");
						// First run seeds every known field with 0 and saves them.
						foreach (var f in field_names)
								statsMap [f] = 0;
						save();
				}
		}

		public int getHits (string field)
		{
				if (statsMap.ContainsKey (field))
						return statsMap [field];
				return 0;
		}
		
		public int getHits (Field field)
		{
				return getHits (field_names [(int)field]);
		}
		
		public int getHits (int field)
		{
				return getHits (field_names [field]);
		}
		
		public void addHit (string field)
		{
				// Unknown keys are created on their first hit, so counts can exist beyond the
				// seven known names.
				if (!statsMap.ContainsKey (field))
						statsMap [field] = 0;
				statsMap [field]++;
				Debug.Log(string.Format ("addHit {0} {1}", field, statsMap [field]));
		}
		
		public void addHit (Field field)
		{
				addHit (field_names [(int)field]);
		}
		
		public void save ()
		{
				var hash = new Hashtable ();
				foreach (var kv in statsMap)
						hash [kv.Key] = kv.Value.ToString ();
				
				Debug.Log(string.Format ("save stats {0}", MiniJSON.jsonEncode (hash)));
				UserPrefs.setValue (UserPrefs.Field.STATS, MiniJSON.jsonEncode (hash));

				// Sends the head count as the headshot total.
				SocialWrapper.commitLeaderboard(SocialWrapper.LEADERBOARD_HEADSHOTS, getHits(Field.HEAD));
		}
}
