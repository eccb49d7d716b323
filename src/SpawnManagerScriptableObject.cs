/*
 * Editor-created data asset holding a prefab name, how many to spawn and the spawn interval.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SpawnManagerScriptableObject", order = 1)]
public class SpawnManagerScriptableObject : ScriptableObject {
    public string prefabName;

    public int numberOfPrefabsToSpawn;

    public float spawnInterval;
}
