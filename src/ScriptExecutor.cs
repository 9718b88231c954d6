/*
 * Runs a line-based scene script in which each non-blank line is a command word followed by
 * space-separated arguments. The commands load scenes, lock the camera, fade, show HUD text, move
 * the player along paths, call methods by SendMessage, wait on spawn counts, play audio and send
 * zombies along paths. executeScript stops whatever was running and starts coExecuteScript, which
 * waits for each line's coroutine before the next. That is why blocking commands such as fade,
 * text, follow and wait hold back the lines after them. Lines prefixed with bg go into a queue
 * that a second coroutine drains alongside the main one, and lines prefixed with later go to
 * TaskManager with a delay; both loops poll the shared scriptPaused flag.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

public class ScriptExecutor : MonoBehaviour
{
    /// <summary>
    /// HUD whose coShowText coroutine the text command starts and waits on.
    /// </summary>
    public Hud2 hud;
    /// <summary>
    /// Object driven by the script: its Player component supplies speed and look settings, its
    /// Weapon component serves the weapon command, and follow and cam move it along paths.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Shared by the main loop and the background loop, which check it only between lines and idle
    /// in 0.2 second steps while it is true; a line already running is not interrupted.
    /// </summary>
    public bool scriptPaused;
    /// <summary>
    /// Player moveSpeed captured in Start before any script line can change it, so 'speed normal'
    /// can restore it later.
    /// </summary>
    public float normalPlayerMoveSpeed;
    /// <summary>
    /// FIFO of commands taken from bg lines: appended at the end, removed from index 0 by
    /// coExecuteBackgroundCommands, and emptied by stopScript.
    /// </summary>
    public List<string> backgroundLineQueue = new List<string>();
    /// <summary>
    /// Name-to-object map behind findByNameCached; entries are never removed, only overwritten when
    /// the name is found again after its object was destroyed.
    /// </summary>
    private Dictionary<string, GameObject> findByNameCache = new Dictionary<string, GameObject>();
    
    void Start()
    {
        // Requires player to be assigned with a Player component, otherwise this throws and
        // normalPlayerMoveSpeed stays 0.
        normalPlayerMoveSpeed = player.GetComponent<Player>().moveSpeed;
    }

    public void executeScript(string text)
    {
        // Stopping first keeps one script and one background loop at a time, and drops any bg
        // lines still queued from the previous script.
        stopScript();
        StartCoroutine(coExecuteScript(text));
    }

    /// <summary>
    /// A miss is not cached, so a name whose object is not active yet is looked up again on the
    /// next call, as is a cached one that was destroyed. GameObject.Find only returns active objects.
    /// </summary>
    private GameObject findByNameCached(string name)
    {
        // Unity's overloaded == makes a destroyed object compare equal to null, so such an entry
        // fails this test and falls through to a fresh Find.
        if (findByNameCache.ContainsKey(name) && findByNameCache[name] != null)
        {
            return findByNameCache[name];
        }
        GameObject found = GameObject.Find(name);
        if (found == null)
        {
            return null;
        }
        findByNameCache[name] = found;
        return found;
    }

    /// <summary>
    /// Takes one queued line at a time and waits for it to finish before taking the next, so bg
    /// lines run in order among themselves but in parallel with the main script. With an empty
    /// queue, or while paused, it checks again every 0.2 seconds; the loop only ends through
    /// StopAllCoroutines.
    /// </summary>
    private IEnumerator coExecuteBackgroundCommands()
    {
        while (true)
        {
            if (!scriptPaused && backgroundLineQueue.Count > 0)
            {
                string line = backgroundLineQueue[0];
                backgroundLineQueue.RemoveAt(0);
                // Trimmed because the queued text is whatever followed 'bg ' in the line, spaces
                // included.
                yield return StartCoroutine(coExecuteScriptLine(line.Trim()));
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    IEnumerator coExecuteScript(string text)
    {
        // wait a few frames
        for (int i = 0; i < 3; i++)
        {
            yield return null;
        }
        // A fresh background loop is needed for each script because stopScript, called from
        // executeScript, stopped the previous one.
        StartCoroutine(coExecuteBackgroundCommands());
        // Cleared here so that a pause left over from an earlier script cannot block the new one
        // from its first line.
        this.scriptPaused = false;
        // Splitting on '\n' alone leaves a trailing '\r' on Windows line endings; the Trim calls
        // below remove it, and lines that are empty after trimming are skipped.
        string[] lines = text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            // Pause is honoured only between lines, so pauseScript during a long wait takes effect
            // once that line completes.
            while (this.scriptPaused)
            {
                yield return new WaitForSeconds(0.2f);
            }
            if (line.Trim().Length > 0)
            {
                // Waiting on the line's own coroutine is what makes 'wait time 3' or 'fade out'
                // delay every later line of the script.
                yield return StartCoroutine(coExecuteScriptLine(line.Trim()));
            }
        }
    }

    public void pauseScript()
    {
        scriptPaused = true;
    }

    public void continueScript()
    {
        scriptPaused = false;
    }

    public void stopScript()
    {
        // Ends every coroutine started on this component: the main script, the background loop and
        // any line coroutines they started here, including one in the middle of a fade, text or
        // follow.
        StopAllCoroutines();
        backgroundLineQueue.Clear();
    }

    /// <summary>
    /// Returns a live counter rather than a number, so the wait predicates see changes as zombies
    /// spawn or leave the group. If the named object has a SpawnPoint, the counter reads that
    /// point's remaining zombieCount truncated to int, 2.7 reading as 2. Otherwise the name is
    /// treated as a group name and counted through GameObjectGroups. The object lookup happens
    /// once, when the counter is built.
    /// </summary>
    private System.Func<int> findCounter(string name)
    {
        GameObject go = findByNameCached(name);
        if (go != null && go.GetComponent<SpawnPoint>() != null)
        {
            return () => (int)go.GetComponent<SpawnPoint>().zombieCount;
        }
        else
        {
            return () => GameObjectGroups.instance.countObjectsInGroup(name);
        }
    }

    /// <summary>
    /// Performs one trimmed line, tried in this order: 'later', then 'bg', then one-word commands
    /// with no space, then commands whose first word selects the action and whose remaining text is
    /// the parameter. A command that matches nothing falls through every branch and the line ends
    /// without effect.
    /// </summary>
    public IEnumerator coExecuteScriptLine(string text)
    {
        // 'later 1.5 sound boom' yields a timeout of 1.5 and the command 'sound boom'; the prefix
        // is matched case-insensitively.
        Match mLater = Regex.Match(text, "^later ([0-9.]+) (.*)$", RegexOptions.IgnoreCase);
        if (mLater.Success)
        {
            float timeout = float.Parse(mLater.Groups[1].Value);
            string command = mLater.Groups[2].Value;
            // The delayed command's coroutine object is created here but run by TaskManager, so
            // this line returns at once and the script carries on without waiting for it.
            TaskManager.invokeLater(timeout, new IEnumerator[] {
                coExecuteScriptLine(command)
            });
        }
        else
        {
            // 'bg fade out' queues 'fade out'. This is tested before the other commands, so a bg
            // line is never run in place.
            if (Regex.IsMatch(text, "^bg (.+)", RegexOptions.IgnoreCase))
            {
                Match mBg = Regex.Match(text, "^bg (.+)", RegexOptions.IgnoreCase);
                backgroundLineQueue.Add(mBg.Groups[1].Value);
            }
            else
            {
                // One-word commands are compared exactly and case-sensitively, unlike the later
                // and bg prefixes above.
                if (text != null && text.Length > 0 && !text.Contains(" "))
                {
                    string cmd = text;
                    if (cmd == "restart")
                    {
                        Debug.Log("restarting level");
                        // Reloads the current scene by its index.
                        Application.LoadLevel(Application.loadedLevel);
                    }
                    else
                    {
                        if (cmd == "mainmenu")
                        {
                            SceneLoader.loadLevel("mainmenu");
                        }
                        else
                        {
                            if (cmd == "lock")
                            {
                                // The camera flag and the view-direction lock are changed
                                // together; unlock reverses both.
                                Data.instance.cameraLocked = true;
                                Navigation.instance.lockViewDirection();
                            }
                            else
                            {
                                if (cmd == "unlock")
                                {
                                    Data.instance.cameraLocked = false;
                                    Navigation.instance.unlockViewDirection();
                                }
                                else
                                {
                                    if (cmd == "save_stats")
                                    {
                                        Data.instance.stats.save();
                                    }
                                    else
                                    {
                                        if (cmd == "save_achievements")
                                        {
                                            Data.instance.achievements.save();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (text != null && text.Length > 0 && text.Contains(" "))
                    {
                        // For 'text 2 Hello world', cmd is 'text' and param is '2 Hello world',
                        // which is everything after the first space.
                        string cmd = getWordOrNull(text, 0, false);
                        string param = getWordOrNull(text, 1, true);
                        if (cmd == "fade")
                        {
                            // Only the exact word 'out' fades out; any other parameter fades in.
                            bool fadeOut = param == "out";
                            bool fadeFinished = false;
                            // The callback flips the local flag, and the loop below checks it once
                            // per frame, so the script holds until BlackFade reports completion.
                            BlackFade.run(fadeOut, delegate { fadeFinished = true; });
                            while (!fadeFinished)
                            {
                                yield return null;
                            }
                        }
                        else
                        {
                            if (cmd == "save_score")
                            {
                                // 'save_score 3' passes 3 along with the current
                                // Data.instance.score; a non-numeric parameter makes int.Parse
                                // throw.
                                Data.instance.highscore.extendScore(int.Parse(param), Data.instance.score);
                            }
                            else
                            {
                                if (cmd == "load")
                                {
                                    // In a LITE build a request for scene3 loads the lite scene
                                    // instead.
                                    if (param == "scene3" && Bootstrap.LITE)
                                    {
                                        SceneLoader.loadLevel("lite");
                                    }
                                    else
                                    {
                                        // A one-shot detour: the flag is cleared, the requested
                                        // scene is stored in Data.instance.nextLevel and the
                                        // tunnel scene loads in its place. The next load goes
                                        // straight to its scene unless the flag is set again.
                                        if (Data.instance.showTunnelAtLevelExit)
                                        {
                                            Data.instance.showTunnelAtLevelExit = false;
                                            Data.instance.nextLevel = param;
                                            SceneLoader.loadLevel("tunnel");
                                        }
                                        else
                                        {
                                            SceneLoader.loadLevel(param);
                                        }
                                    }
                                }
                                else
                                {
                                    if (cmd == "unlock_level")
                                    {
                                        int level = 0;
                                        // The stored level only rises: with 3 stored,
                                        // 'unlock_level 5' stores 5 and 'unlock_level 2' leaves 3.
                                        // A non-numeric parameter changes nothing.
                                        if (int.TryParse(param, out level))
                                        {
                                            if (UserPrefs.getInt(UserPrefs.Field.LEVEL) <= level)
                                            {
                                                UserPrefs.setValue(UserPrefs.Field.LEVEL, level);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (cmd == "text")
                                        {
                                            // 'text 2.5 Hello there' passes 'Hello there' with
                                            // 2.5, and the script waits for coShowText to finish.
                                            string time = getWordOrNull(param, 0, false);
                                            string textLine = getWordOrNull(param, 1, true);
                                            yield return StartCoroutine(hud.coShowText(textLine, float.Parse(time)));
                                        }
                                        else
                                        {
                                            if (cmd == "speed")
                                            {
                                                string speed = getWordOrNull(param, 0, false);
                                                // 'normal' is turned into the saved speed's string
                                                // so it goes through the same float.Parse as an
                                                // explicit value such as 'speed 4'.
                                                if (speed == "normal")
                                                {
                                                    speed = normalPlayerMoveSpeed.ToString();
                                                }
                                                Player p = player.GetComponent<Player>();
                                                p.moveSpeed = float.Parse(speed);
                                                Debug.Log(string.Format("new player speed {0}", p.moveSpeed));
                                            }
                                            else if (cmd == "follow_without_rotation")
                                            {
                                                string pathName = getWordOrNull(param, 0, false);
                                                string destinationName = getWordOrNull(param, 1, true);
                                                Vector3 destination;
                                                // With no destination name the walk targets the
                                                // path's end point; with one it targets that
                                                // object's position at this moment.
                                                if (destinationName == null)
                                                {
                                                    destination = FollowPath.findPathByName(pathName).getEnd();
                                                }
                                                else
                                                {
                                                    destination = findByNameCached(destinationName).transform.position;
                                                }
                                                Player p = player.GetComponent<Player>();
                                                // walkingStart and walkingStop bracket the follow
                                                // coroutine, which is waited on, so the script
                                                // resumes only after the walk has ended.
                                                p.walkingStart();
                                                // Passes 0 where cam and follow pass p.lookAtSpeed,
                                                // and 1f where they pass 2f; otherwise the two
                                                // branches are the same.
                                                yield return StartCoroutine(FollowPath.coFollowUntil(player, pathName, p.moveSpeed, 0f, destination, 1f));
                                                p.walkingStop();
                                            }
                                            else
                                            {
                                                // Same parameter handling as
                                                // follow_without_rotation: a path name, then an
                                                // optional destination object name.
                                                if (cmd == "cam" || cmd == "follow")
                                                {
                                                    string pathName = getWordOrNull(param, 0, false);
                                                    string destinationName = getWordOrNull(param, 1, true);
                                                    Vector3 destination;
                                                    if (destinationName == null)
                                                    {
                                                        destination = FollowPath.findPathByName(pathName).getEnd();
                                                    }
                                                    else
                                                    {
                                                        destination = findByNameCached(destinationName).transform.position;
                                                    }
                                                    Player p = player.GetComponent<Player>();
                                                    p.walkingStart();
                                                    yield return StartCoroutine(FollowPath.coFollowUntil(player, pathName, p.moveSpeed, p.lookAtSpeed, destination, 2f));
                                                    p.walkingStop();
                                                }
                                                else
                                                {
                                                    if (cmd == "timescale")
                                                    {
                                                        // Time.timeScale is global, and WaitForSeconds uses
                                                        // scaled time, so this also stretches or shrinks
                                                        // every wait in this executor; at 0 those waits do
                                                        // not complete.
                                                        Time.timeScale = float.Parse(param);
                                                        Debug.Log("timescale = " + Time.timeScale);
                                                    }
                                                    else
                                                    {
                                                        if (cmd == "call")
                                                        {
                                                            // 'call Gate open' sends open with no argument.
                                                            // 'call Spawn1 resetZombieCount 4' sends the float
                                                            // 4, and 'call Spawn1 addPathNameAndActivate a, b'
                                                            // sends the string 'a, b' because it does not parse
                                                            // as a number. This is how SpawnPoint's private
                                                            // float and string methods are reached.
                                                            string name = getWordOrNull(param, 0, false);
                                                            string method = getWordOrNull(param, 1, false);
                                                            // Takes all remaining words, so a string argument
                                                            // may contain spaces.
                                                            string methodParam = getWordOrNull(param, 2, true);
                                                            GameObject go = findByNameCached(name);
                                                            if (go != null)
                                                            {
                                                                if (methodParam == null)
                                                                {
                                                                    go.SendMessage(method);
                                                                }
                                                                else
                                                                {
                                                                    // check if its a number
                                                                    float floatParam;
                                                                    if (float.TryParse(methodParam, out floatParam))
                                                                    {
                                                                        go.SendMessage(method, floatParam);
                                                                    }
                                                                    else
                                                                    {
                                                                         go.SendMessage(method, methodParam);
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Debug.LogError("there is no object with name " + name);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (cmd == "look")
                                                            {
                                                                // Splits into at most two parts: 'look at Boss'
                                                                // gives 'at' and 'Boss', and the target name keeps
                                                                // any further spaces.
                                                                string[] paramParts = param.Split(new[] { ' ' }, 2);
                                                                string commandName = paramParts[0];
                                                                Player p = player.GetComponent<Player>();
                                                                if (commandName == "force")
                                                                {
                                                                    string targetName = paramParts[1];
                                                                    GameObject go = findByNameCached(targetName);
                                                                    if (go != null)
                                                                    {
                                                                        // Turns both the player and Navigation toward the
                                                                        // target's position at this moment, not toward the
                                                                        // object as it moves.
                                                                        p.forceLookAt(go.transform.position);
                                                                        Navigation.instance.forceLookAt(go.transform.position);
                                                                    }
                                                                    else
                                                                    {
                                                                        Debug.LogError("there is no: " + targetName);
                                                                    }
                                                                }
                                                                if (commandName == "at")
                                                                {
                                                                    string targetName = paramParts[1];
                                                                    GameObject go = findByNameCached(targetName);
                                                                    if (go != null)
                                                                    {
                                                                        // Stores the object itself, unlike force, which uses
                                                                        // a fixed position.
                                                                        p.lookAt = go;
                                                                    }
                                                                    else
                                                                    {
                                                                        Debug.LogError("there is no: " + targetName);
                                                                        p.lookAt = null;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Reached by any look sub-command other than 'at'.
                                                                    p.lookAt = null;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (cmd == "weapon")
                                                                {
                                                                    string commandName = getWordOrNull(param, 0, false);
                                                                    string weaponTypeNumber = getWordOrNull(param, 1, true);
                                                                    // 'weapon add 2' casts 2 to Weapon.Type. The number
                                                                    // is parsed before the sub-command is checked, and
                                                                    // only add and remove act.
                                                                    Weapon.Type type = (Weapon.Type)(int.Parse(weaponTypeNumber));
                                                                    if (commandName == "add")
                                                                    {
                                                                        player.GetComponent<Weapon>().addWeapon(type);
                                                                    }
                                                                    if (commandName == "remove")
                                                                    {
                                                                        player.GetComponent<Weapon>().removeWeapon(type);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (cmd == "wait")
                                                                    {
                                                                        // 'wait time 3' sleeps 3 seconds of scaled time, and
                                                                        // 'wait some Wave1' waits until the counter is above
                                                                        // zero. 'wait empty Wave1' and 'wait dead Wave1'
                                                                        // both wait until it is zero. An unknown kind
                                                                        // matches no case and the line ends at once.
                                                                        string typeName = getWordOrNull(param, 0, false);
                                                                        string typeParam = getWordOrNull(param, 1, true);
                                                                        switch (typeName)
                                                                        {
                                                                            case "time":
                                                                                yield return new WaitForSeconds(float.Parse(typeParam));
                                                                                break;
                                                                            case "some":
                                                                                {
                                                                                    System.Func<int> counterFun = findCounter(typeParam);
                                                                                    yield return StartCoroutine(CoroutineHelper.WaitFor(() => counterFun() > 0));
                                                                                }
                                                                                break;
                                                                            case "empty":
                                                                            case "dead":
                                                                                {
                                                                                    // For a spawn point zero is reached once its last
                                                                                    // zombie has been spawned, not when the zombies die;
                                                                                    // for a group name it is reached when the group
                                                                                    // count falls to zero.
                                                                                    System.Func<int> counterFun = findCounter(typeParam);
                                                                                    yield return StartCoroutine(CoroutineHelper.WaitFor(() => counterFun() == 0));
                                                                                }
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (cmd == "sound")
                                                                        {
                                                                            // The whole remaining text is passed as the sound
                                                                            // name.
                                                                            AudioManager.instance.playSound(param);
                                                                        }
                                                                        else
                                                                        {
                                                                            if (cmd == "music")
                                                                            {
                                                                                AudioManager.instance.playMusic(param);
                                                                            }
                                                                            else
                                                                            {
                                                                                if (cmd == "zombie")
                                                                                {
                                                                                    // 'zombie Wave1 pathA' sends every Zombie currently
                                                                                    // in group Wave1 toward the end of pathA; zombies
                                                                                    // that join the group later are not redirected.
                                                                                    string groupName = getWordOrNull(param, 0, false);
                                                                                    string pathName = getWordOrNull(param, 1, true);
                                                                                    foreach (Zombie zombie in GameObjectGroups.instance.getComponentsInGroup<Zombie>(groupName))
                                                                                    {
                                                                                        Vector3 destination = FollowPath.findPathByName(pathName).getEnd();
                                                                                        zombie.followPath(pathName, destination);
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private string evalString(string s)
    {
        if (Regex.IsMatch(s, "^RANDOM\\(.+\\)$"))
        {
            string[] list = s.Substring(7, s.Length - 8).Split(',').Select(x => x.Trim()).ToArray();
            return list[RandomHelper.instance.Next() % list.Length];
        }
        return s;
    }

    string getWordOrNull(string text, int index, bool appendRemaining)
    {
        if (text.Contains(" "))
        {
            string[] parts = text.Split(new[] { ' ' });
            if (index >= parts.Length)
            {
                return null;
            }
            if (appendRemaining)
            {
                List<string> words = new List<string>();
                for (int i = index; i < parts.Length; i++)
                {
                    words.Add(parts[i]);
                }
                return string.Join(" ", words.ToArray());
            }
            else
            {
                return parts[index].Trim();
            }
        }
        else
        {
            if (index == 0)
            {
                return text;
            }
            return null;
        }
    }
}
