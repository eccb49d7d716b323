/*
 * Asset describing a tower's progression: the seed purchase with its initial bees and cost, and a
 * list of upgrade steps that each add bees for a honey cost. MaxLevel is the step count.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "UpgradePath", menuName = "BeeStuff/UpgradePath", order = 0)]
public class TowerUpgradePath : SerializedScriptableObject
{
    public class SeedPurchaseInfo
    {
        public int initialBees;
        public int honeyCost;
    }

    public class UpgradeStepInfo
    {
        public int gainBees;
        public int honeyCost;
    }

    public SeedPurchaseInfo seedPurchaseInfo = new SeedPurchaseInfo();
    public List<UpgradeStepInfo> steps = new List<UpgradeStepInfo>();

    public int MaxLevel => steps.Count;

    UpgradeStepInfo CustomAddFunction()
    {
        return new UpgradeStepInfo { };
    }
    
    public bool TryGetUpgradeStepInfo(int currentLevel, out UpgradeStepInfo upgradeStepInfo)
    {
        // Looks up index currentLevel + 1, and ElementAtOrDefault yields null past the end or for
        // a negative index. For example, with 3 steps, level 1 reads steps[2] and level 2 returns
        // false.
        upgradeStepInfo = steps.ElementAtOrDefault(currentLevel + 1);

        return upgradeStepInfo != null;
    }
}
