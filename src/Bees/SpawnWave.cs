/*
 * Editor-created asset describing one wave: a delay before it, then ordered steps, each listing
 * enemy prefabs with a lane ID plus spacing values per object and per step. Odin's serialized base
 * class lets these nested plain classes be serialized.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Bees
{
    [CreateAssetMenu(fileName = "SpawnWave", menuName = "BeeStuff/SpawnWaveScriptableObject", order = 1)]
    public class SpawnWave : SerializedScriptableObject
    {
        public List<SpawnStep> spawnSteps = new List<SpawnStep>();
        public float preDelay = 10f;

        public class SpawnStep
        {
            public List<SpawnEnemy> spawnList;
            public float spawnOffsetObject = 0.25f;
            public float spawnOffsetStep = 2.5f;
        }

        public class SpawnEnemy
        {
            public GameObject entityToSpawn;
            public int laneID;
        }
    }
}
