using UnityEngine;

namespace UnityAtoms.BaseAtoms
{
    /// <summary>
    /// Variable of type `FlowerTower`. Inherits from `AtomVariable&lt;FlowerTower, FlowerTowerEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-lush")]
    [CreateAssetMenu(menuName = "Unity Atoms/Variables/FlowerTower", fileName = "FlowerTowerVariable")]
    public sealed class FlowerTowerVariable : AtomVariable<Bees.FlowerTower, FlowerTowerEvent>
    {
    }
}
