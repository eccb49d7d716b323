using UnityEngine;

namespace UnityAtoms.BaseAtoms
{
    /// <summary>
    /// None generic Atom Event of type `FlowerTowerPair`. Inherits from `AtomEvent&lt;FlowerTowerPair&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/FlowerTowerPair", fileName = "FlowerTowerPairEvent")]
    public sealed class FlowerTowerPairEvent : AtomEvent<FlowerTowerPair>
    {
    }
}
