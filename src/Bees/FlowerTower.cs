/*
 * Runs a bee tower: its trigger collider tracks enemy-tagged objects in range, the earliest
 * surviving one becomes the tower's target, and UpdateTarget pushes that target to every spawned
 * bee. Bees are created only through the BeeCount setter, which PlantSeed and Upgrade raise from
 * TowerUpgradePath values. BeeController calls RemoveEnemy back when it kills an enemy.
 */
using System;
using System.Collections.Generic;
using UnityAtoms.BaseAtoms;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Bees
{
public class FlowerTower : MonoBehaviour
{
    public int attack = 1;
    public Vector3 offset = new Vector3(0f, 6000f, 0f);
    private List<GameObject> enemiesInRange = new List<GameObject>(); // Keep track of enemies in trigger collider
    private List<GameObject> beeResidents = new List<GameObject>(); // Keep track of child bee objects
    private int _beeCount;
    public GameObject attackTarget;
    [NonSerialized] public bool isPlanted = false;
    [NonSerialized] public int currentLevel = 0;
    public TowerUpgradePath upgradePath;
    public IntVariable honeyMoney;
    public GameObject flower;
    public GameObject beePrefab;

    public int BeeCount
    {
        get => _beeCount;
        set
        {
            // Only growth spawns bees: going from 3 to 5 spawns 2, while lowering the count spawns
            // none and just stores the new value.
            var newBees = value - _beeCount;
            for (var i = 0; i < newBees; i++)
            {
                var bee = Instantiate(beePrefab, transform.position, Quaternion.Euler(-60, 0, 0)); 
                var beeController = bee.GetComponent<BeeController>();
                // Translating relative to the tower's transform moves the bee by offset along the
                // tower's own axes, and that spot becomes the bee's home.
                bee.transform.Translate(offset, transform);
                beeController.flowerTower = this;
                beeController.attack = attack;
                bee.GetComponent<BeeController>().homePosition = bee.transform.position;
                beeController.yOffset = new Vector3(0, 500f, 0);
                beeResidents.Add(bee);
                // Runs for each spawned bee so the new bee picks up the current target at once.
                UpdateTarget(); 
                print("New Bee instantiated! FlowerTower is " +
                      bee.GetComponent<BeeController>().flowerTower);
            }
            
            _beeCount = value;
        }
    }
    
    private void Start()
    {
        // Moves the sphere trigger's center to world height 0 directly below the tower, expressed
        // in the tower's local space.
        gameObject.GetComponent<SphereCollider>().center =
            transform.InverseTransformPoint(new Vector3(transform.position.x, 0, transform.position.z));
    }

    public void PlantSeed()
    {
        flower.SetActive(true);

        BeeCount = upgradePath.seedPurchaseInfo.initialBees;
        isPlanted = true;
    }

    public void Upgrade(TowerUpgradePath.UpgradeStepInfo upgradeStepInfo)
    {
        BeeCount += upgradeStepInfo.gainBees;
        currentLevel += 1;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            // Repeated enter events for the same enemy are ignored, but the target is recomputed
            // either way.
            if (!enemiesInRange.Contains(other.gameObject))
            {
                print("Enemy entered: " + other.gameObject);  // DEBUGGING
                enemiesInRange.Add(other.gameObject);
            }
            UpdateTarget();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        print("Enemy exited: " + other.gameObject);  // DEBUGGING
        // Exit handles any collider without a tag check; RemoveEnemy does nothing to the list for
        // objects it does not hold.
        RemoveEnemy(other.gameObject);
        UpdateTarget();
    }

    public void RemoveEnemy(GameObject deadEnemy)
    {
        if (enemiesInRange.Contains(deadEnemy))
        {
            enemiesInRange.Remove(deadEnemy);
        }
        
        UpdateTarget();
    }

    void UpdateTarget()
    {
        print(this + ": " + enemiesInRange);  // DEBUGGING
        // Walks backwards so RemoveAt does not skip entries; this drops enemies destroyed since
        // they entered.
        for (int i = enemiesInRange.Count - 1; i >= 0; i--)
        {
            if (!enemiesInRange[i])
            {
                enemiesInRange.RemoveAt(i); 
            }
        }
        if (enemiesInRange.Count > 0)
        {
            // The target is the earliest entered enemy still present.
            attackTarget = enemiesInRange[0];
        }
        else
        {
            attackTarget = null;
        }
        
        foreach (var bee in beeResidents)
        {
            // Clearing and then reassigning runs the setter twice, leaving foundEnemy true only
            // when a target exists.
            bee.GetComponent<BeeController>().AttackTarget = null;
            if (bee.GetComponent<BeeController>().AttackTarget != attackTarget)
            {
                bee.GetComponent<BeeController>().AttackTarget = attackTarget;
            }
        }
    }
}
}
