/*
 * Raises bossKilled when this object is destroyed, but only while the honeycomb still has health.
 */
using UnityEngine;
using UnityAtoms.BaseAtoms;

public class FullFillWinCondition : MonoBehaviour
{
    public VoidEvent bossKilled;
    public IntVariable HoneycombHealth;

    void OnDestroy()
    {
        // When game object is destroyed
        if (HoneycombHealth.Value > 0)
        {
            bossKilled.Raise();
        }
    }
}
