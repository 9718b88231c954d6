/*
 * Keeps the best score per level in a dictionary stored as JSON under the HIGHSCORE preference.
 * The constructor loads it, and extendScore updates it and saves. Each save also sends the sum of
 * all level scores to the main leaderboard.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Highscore
{
		private Dictionary<int, int> levelScoreMap = new Dictionary<int, int> (); 
		
		public Highscore () // loads from UserPrefs
		{
				string json = UserPrefs.getString (UserPrefs.Field.HIGHSCORE);
				if (json != null && json.Length > 0) {
						try {
								var hash = MiniJSON.jsonDecode (json) as Hashtable;
								// Keys and values are stored as strings and parsed back; a bad
								// entry jumps to the catch, and entries read before it stay in the
								// map.
								foreach (DictionaryEntry entry in hash) {
										var key = entry.Key as string;
										var val = entry.Value as string;
										levelScoreMap [int.Parse(key)] = int.Parse(val);
								}
						} catch {
								Debug.LogError ("could not parse highscore -> reset");
						}
				}
		}
		
		public int getScore (int level)
		{
				if (levelScoreMap.ContainsKey (level))
						return levelScoreMap [level];
				return 0;
		}
		
		public void extendScore (int level, int score)
		{
				// Scores only go up: with 500 stored for level 3, extendScore(3, 300) keeps 500
				// but still saves and resubmits the total.
				levelScoreMap [level] = Mathf.Max(score, getScore(level));
				save ();
		}
		
		private void save ()
		{
				int total = 0;
				var hash = new Hashtable ();
				foreach (var kv in levelScoreMap) {
						hash [kv.Key.ToString ()] = kv.Value.ToString ();
						total += kv.Value;
				}
						
				Debug.Log (string.Format ("save score {0}", MiniJSON.jsonEncode (hash)));
				UserPrefs.setValue (UserPrefs.Field.HIGHSCORE, MiniJSON.jsonEncode (hash));

				SocialWrapper.commitLeaderboard (SocialWrapper.LEADERBOARD_MAIN, total);
		}
}
