using System;
using UnityEngine;
using UnityAtoms.BaseAtoms;

public class EnemyController : MonoBehaviour
{
    public float speed = 1f;
    public WaypointCollector waypoints;
    public int attack = 1;

    public IntVariable HoneycombHealth; //the amount of hp Honeycomb has
    public IntVariable HoneyMoney;      //the amount of Money the player has
    public int health = 10; //the amount of health the Honey has    
    public int coinsWorth = 1;  //the amount of money the player gets when this enemy is killed     

    private enum MODE { MARCHING, LURED, ATTACKING }    //what mode it's in
    MODE currentMode;                           //the current mode

    /// <summary>
    /// Distance at which a waypoint counts as reached; if it is smaller than one frame's step,
    /// MoveTowards still lands exactly on the point.
    /// </summary>
    private float _EPSILON = 0.1f; //to make sure the Honey is close to 'home' --> it hsa a difference of 4.768372E-07 1unit usually
    private GameObject currentWaypoint; //the waypoint currently targeted
    private int waypointsReached = 0;   //how many waypoints reached -- or trying to reach it
    

    public VoidEvent enemyKilled; //old
    public VoidEvent onSting;                   //raised when stung

    void Start()
    {
        InitializeWaypoint();
    }


    void Update()
    {
        // Runs before moving, so a reached waypoint is swapped out before this frame's step.
        UpdateWaypoint();

        // moving towards the waypoint
        transform.position = Vector3.MoveTowards(transform.position, currentWaypoint.transform.position, Time.deltaTime * speed);
    }

    // a function to check if the target had reached the waypoint (and the waypoint alone)
    // and set the next waypoint as the target
    
    void UpdateWaypoint()
    {
    
        // comparing its distance with the epsilon
        if (Vector3.Distance(currentWaypoint.transform.position, transform.position) <= _EPSILON) 
        {    
                
            waypointsReached++;

            // Reaching the last waypoint means reaching the honeycomb: it costs attack health and
            // removes the enemy.
            if (waypointsReached == waypoints.GetWaypoints().Count)
            {
                HoneycombHealth.Value -= attack;                
                // Destroy the enemy gameObject
                Destroy(gameObject);                
            }
            else
            {
                currentWaypoint = waypoints.GetWaypoints()[waypointsReached];
                LookAtWaypoint();
            }
        }
    }

    // initialize waypoint
    public void InitializeWaypoint()
    {
        // Call this function when initializing the first waypoint
        if (waypoints != null && waypoints.GetWaypoints() != null && waypoints.GetWaypoints().Count > 0)
        {
            // waypointsReached is 0 here, so the enemy starts at the first child waypoint.
            currentWaypoint = waypoints.GetWaypoints()[waypointsReached];
            LookAtWaypoint();
        }
    }

    // to deal damage against the Honey
    public bool TakeDamage(int damageTaken)
    {   
        // Already killed and waiting for Destroy: paid once, the bee only drops it.
        if (health <= 0)
            return true;
        health -= damageTaken;
        onSting.Raise();
        print("Ouch! Health remaining: " + health);

        // Honey and the kill event come only once health falls to zero or below, and the return
        // tells the bee to drop this target.
        if (health <= 0)
        {
            enemyKilled.Raise();
            HoneyMoney.Value += coinsWorth;
            Destroy(gameObject);
            print("Enemy killed!");
            return true;
        }

        return false;
    }

    //to face the honey when given the waypoint
    public void LookAtWaypoint()
    {      
        transform.LookAt(currentWaypoint.transform); 
        // Turns 180 degrees after LookAt, so the model's back faces the waypoint.
        transform.Rotate(0, 180, 0);
    }
}
