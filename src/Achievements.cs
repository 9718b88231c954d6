/*
 * Tracks achievement progress (four found-item flags, a best combo and a headshot count), loaded
 * from a JSON string in user prefs on construction. report updates this state during play. save
 * writes it back as JSON, then sends every All entry to SocialWrapper as 100 or 0 according to
 * checkComplete. Both save and HEADSHOT reports first raise the headshot count to the HEAD hit
 * total from Data.instance.stats.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Achievements {
    public enum Field {
        ALICE, COMBO, HEADSHOT
    }
    /// <summary>
    /// Indexed by Alice ordinals 0..3, so its length must match the number of Alice values.
    /// </summary>
    public bool[] statusListAlice = new bool[4];
    public int statusCombo;
    public int statusHeadshot;

    public enum Alice {
        BUNNY, RAUPE, CAT, EGG
    }
    public enum All {
        BUNNY, RAUPE, CAT, EGG, 
        COMBO_5, COMBO_10, COMBO_20, COMBO_35, 
        HEADSHOT_10, HEADSHOT_50, HEADSHOT_150, HEADSHOT_300
    }

    public Achievements() {
        var statusString = UserPrefs.getString(UserPrefs.Field.ACHIEVEMENT);
        if (statusString != null && statusString.Length > 0) {
            try {
                var dict = MiniJSON.jsonDecode(statusString) as Hashtable;
                // Keys are Field ordinals as strings, and the flags are stored as comma-separated
                // booleans such as "True,False,False,True".
                statusListAlice = ((string)dict[((int)Field.ALICE).ToString()]).Split(new[] { ',' })
                        .Select(bool.Parse).ToArray();
                statusCombo = int.Parse((string)dict[((int)Field.COMBO).ToString()]);
                statusHeadshot = int.Parse((string)dict[((int)Field.HEADSHOT).ToString()]);
            } catch {
                Debug.LogError("Could not parse achievements!");
            }
        }
    }

    public void save() {
        if (statusHeadshot < Data.instance.stats.getHits(Stats.Field.HEAD))
            statusHeadshot = Data.instance.stats.getHits(Stats.Field.HEAD);

        var dict = new Hashtable {
                        {((int)Field.ALICE).ToString(), string.Join(",", statusListAlice.Select(Convert.ToString).ToArray())},
                        {((int)Field.COMBO).ToString(), statusCombo.ToString()},
                        {((int)Field.HEADSHOT).ToString(), statusHeadshot.ToString()},
                    };
		
        Debug.Log(String.Format("Achievements::save {0}", MiniJSON.jsonEncode(dict)));
        
		UserPrefs.setValue(UserPrefs.Field.ACHIEVEMENT, MiniJSON.jsonEncode(dict));
        
		foreach (All a in Enum.GetValues(typeof(All)))
            SocialWrapper.commitAchievement(Enum.GetName(typeof(Achievements.All), a), checkComplete(a) ? 100 : 0);
    }

    /// <summary>
    /// For ALICE, v is an Alice index and must be 0..3; COMBO keeps only the largest v; HEADSHOT
    /// ignores v.
    /// </summary>
    public void report(Achievements.Field f, int v=0) {
        switch (f) {
            case Field.ALICE:
                statusListAlice[v] = true;
                break;
            case Field.COMBO:
                statusCombo = Mathf.Max(statusCombo, v);
                break;
            case Field.HEADSHOT:
                // With 12 HEAD hits in stats and a stored 9, this catches up to 12 and then counts
                // this headshot, giving 13.
                if (statusHeadshot < Data.instance.stats.getHits(Stats.Field.HEAD))
                    statusHeadshot = Data.instance.stats.getHits(Stats.Field.HEAD);
                statusHeadshot++;
                break;
        }
    }

    public bool checkComplete(All target) {
        switch (target) {
            case All.BUNNY:
                return statusListAlice[(int)Alice.BUNNY];
            case All.RAUPE:
                return statusListAlice[(int)Alice.RAUPE];
            case All.CAT:
                return statusListAlice[(int)Alice.CAT];
            case All.EGG:
                return statusListAlice[(int)Alice.EGG];

            // Compared against the best combo ever reported, so one 20-hit combo completes
            // COMBO_5, COMBO_10 and COMBO_20 together.
            case All.COMBO_5:
                return statusCombo >= 5;
            case All.COMBO_10:
                return statusCombo >= 10;
            case All.COMBO_20:
                return statusCombo >= 20;
            case All.COMBO_35:
                return statusCombo >= 35;

            case All.HEADSHOT_10:
                return statusHeadshot >= 10;
            case All.HEADSHOT_50:
                return statusHeadshot >= 50;
            case All.HEADSHOT_150:
                return statusHeadshot >= 150;
            case All.HEADSHOT_300:
                return statusHeadshot >= 300;

            default:
                return false;
        }
    }
}
