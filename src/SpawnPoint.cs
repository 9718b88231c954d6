/*
 * Spawns zombies around its position at random intervals until zombieCount is used up, never
 * letting its group hold maxZombiesInGroup or more zombies. It is driven through private methods,
 * which ScriptExecutor's call command reaches by SendMessage: set the count or skull count, then
 * replace or add comma-separated path names, which also starts spawning. Each zombie is put into
 * groupName by a GroupedObject component and sent along a random listed path. Each activation
 * starts another spawn coroutine, and all such coroutines draw on the same zombieCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public GameObject[] assetList;
    public string groupName;
    public int maxZombiesInGroup = 5;
    public float radius;
    /// <summary>
    /// Zombies still to spawn, not zombies alive; a float so SendMessage's numeric float argument
    /// fits resetZombieCount, and read as an int by ScriptExecutor's wait counter.
    /// </summary>
    public float zombieCount = 1;
    public float minInterval;
    public float maxInterval;
    public float minZombieSpeed = 2;
    public float maxZombieSpeed = 2;
    /// <summary>
    /// Negative means spawned zombies keep their own skullCount.
    /// </summary>
    public int skullCount = -1;
    public List<string> followPathNames = new List<string>();
    public bool isActivelySpawning;

    void Start()
    {
        if (assetList == null)
        {
            throw new Exception("SpawnPoint missing assetList");
        }
        if (groupName == null)
        {
            throw new Exception("SpawnPoint missing groupName");
        }
    }

    private void clearPathNames()
    {
        followPathNames.Clear();
    }

    private void resetZombieCount(float count)
    {
        zombieCount = count;
    }

    private void setSkullCount(float count)
    {
        skullCount = (int)count;
    }

    private void replacePathNameAndActivate(string followPathNames)
    {
        clearPathNames();
        addPathNameAndActivate(followPathNames);
    }

    private void addPathNameAndActivate(string followPathNames)
    {
        // 'pathA, pathB' becomes 'pathA' and 'pathB'.
        IEnumerable<string> names = followPathNames.Split(',').Select(n => n.Trim());
        foreach (string name in names)
        {
            addPathName(name);
        }
        activate();
    }

    private void addPathName(string followPathName)
    {
        followPathNames.Add(followPathName);
    }

    private void activate()
    {
        StartCoroutine(spawn());
    }

    private IEnumerator spawn()
    {
        isActivelySpawning = true;
        while (zombieCount > 0)
        {
            // The random delay comes before each check, so when the group is full the next try
            // comes after another interval.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minInterval, maxInterval));
            int currentZombieCount = GameObjectGroups.instance.countComponentsInGroup<Zombie>(groupName);
            if (currentZombieCount < maxZombiesInGroup)
            {
                GameObject asset = assetList[UnityEngine.Random.Range(0, assetList.Length)];
                Vector3 position = transform.position;
                position.x += UnityEngine.Random.Range(-radius, radius);
                position.z += UnityEngine.Random.Range(-radius, radius);
                GameObject go = Instantiate(asset, position, Quaternion.identity) as GameObject;
                Zombie zombie = go.ensureComponent<Zombie>();
                zombie.moveSpeed = UnityEngine.Random.Range(minZombieSpeed, maxZombieSpeed);
                zombie.rotateSpeed = 90;
                if (skullCount >= 0)
                {
                    zombie.skullCount = skullCount;
                }
                GroupedObject groupedObject = go.AddComponent<GroupedObject>();
                groupedObject.groupName = groupName;
                // Counted only on an actual spawn, so a full group delays the loop's end rather
                // than using up the count.
                zombieCount--;
                // The path is assigned one frame after the zombie is created and grouped.
                yield return null;
                string pathName = RandomHelper.pickRandom(followPathNames);
                Vector3 destination = FollowPath.findPathByName(pathName).getEnd();
                zombie.followPath(pathName, destination);
            }
        }
        isActivelySpawning = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0, 1, 0.2f);
        // Red while a spawn loop runs, blue otherwise.
        if (isActivelySpawning)
        {
            Gizmos.color = new Color(1, 0, 0, 0.2f);
        }
        Gizmos.DrawSphere(transform.position, radius);
    }
}
