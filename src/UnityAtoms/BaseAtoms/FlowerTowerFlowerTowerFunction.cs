namespace UnityAtoms.BaseAtoms
{
    /// <summary>
    /// None generic Atom Function of types `FlowerTower`, `FlowerTower`. Inherits from `AtomFunction&lt;FlowerTower, FlowerTower&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-sand")]
    public abstract class FlowerTowerFlowerTowerFunction : AtomFunction<Bees.FlowerTower, Bees.FlowerTower> { }
}
