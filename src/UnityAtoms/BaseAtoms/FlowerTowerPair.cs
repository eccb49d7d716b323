namespace UnityAtoms.BaseAtoms
{
    /// <summary>
    /// Pair of type `FlowerTower`, the new and the old value of a change.
    /// </summary>
    public struct FlowerTowerPair
    {
    }
}
