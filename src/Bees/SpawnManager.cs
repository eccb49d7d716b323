/*
 * Plays scripted enemy waves along lanes from one coroutine started in Start. Waves hold spawn
 * steps and steps hold entities with a lane index; the coroutine walks them in order, pausing
 * between them, and spawns each entity at its lane's first waypoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bees
{
    public class SpawnManager : MonoBehaviour
    {
        public bool active = true;

        public List<WaypointCollector> lanes;
        public List<SpawnWave> waveData;

        private void Start()
        {
            if (active)
            {
                StartCoroutine(SpawnEntities());
            }
        }

        IEnumerator SpawnEntities()
        {
            // preDelay is waited before every wave, including the first, while step and entity
            // offsets skip the first item, so a step's first entity spawns with no extra wait.
            for (int i = 0; i < waveData.Count; i++)
            {
                //pre delay
                yield return new WaitForSeconds(waveData[i].preDelay);

                //Iterate through spawn steps
                for (int j = 0; j < waveData[i].spawnSteps.Count; j++)
                {
                    //spawn offset step
                    if (j != 0)
                        yield return new WaitForSeconds(waveData[i].spawnSteps[j]
                                .spawnOffsetStep);
                    
                    //Iterate through all entities in a spawn step
                    for (int k = 0; k < waveData[i].spawnSteps[j].spawnList.Count; k++)
                    {
                        //spawn offset between all entities
                        if (k != 0)
                            yield return new WaitForSeconds(waveData[i].spawnSteps[j]
                                .spawnOffsetObject);
                        
                        //Spawn Entities
                        var spawnData = waveData[i].spawnSteps[j].spawnList[k];
                        // laneID indexes lanes directly, and that lane's waypoint 0 is the spawn
                        // point.
                        Transform firstWayPoint = lanes[spawnData.laneID].GetWaypoints()[0].transform;
                        // The entity is created as a child of that waypoint.
                        GameObject currentEntity = Instantiate(spawnData.entityToSpawn, firstWayPoint);
                        currentEntity.GetComponent<EnemyController>().waypoints = lanes[spawnData.laneID];
                    }
                }
            }
        }
    }
}
