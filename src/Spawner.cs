/*
 * Spawns a set number of copies of one prefab at this object's position on a timer, giving each
 * the shared waypoint collector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public GameObject entityToSpawn;
    public SpawnManagerScriptableObject spawnManagerData;

    public WaypointCollector waypoints;
    public bool active = true;
    private int entitiesSpawned = 0;

    private void Start()
    {
        if (active)
        {
            StartCoroutine(SpawnEntities());
        }
    }

    IEnumerator SpawnEntities()
    {
        // The interval is waited before each spawn, including the first; with 3 prefabs at 2
        // seconds, spawns happen at 2, 4 and 6 seconds.
        for (int i = 1; i <= spawnManagerData.numberOfPrefabsToSpawn; i++)
        {
            yield return new WaitForSeconds(spawnManagerData.spawnInterval);

            print("Spawning");
            
            GameObject currentEntity = Instantiate(entityToSpawn, transform.position, Quaternion.identity);
            currentEntity.GetComponent<EnemyController>().waypoints = waypoints;
            currentEntity.GetComponent<EnemyController>().InitializeWaypoint();

            // Since i starts at 1, prefabName "Enemy" gives Enemy1, Enemy2 and so on.
            currentEntity.name = spawnManagerData.prefabName + i;

            entitiesSpawned++;
        }
    }
}
