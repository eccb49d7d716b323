using UnityEngine;

namespace UnityAtoms.BaseAtoms
{
    /// <summary>
    /// None generic Atom Event of type `FlowerTower`. Inherits from `AtomEvent&lt;FlowerTower&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/FlowerTower", fileName = "FlowerTowerEvent")]
    public sealed class FlowerTowerEvent : AtomEvent<Bees.FlowerTower>
    {
    }
}
