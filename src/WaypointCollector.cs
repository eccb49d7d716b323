/*
 * At Start, appends this object's direct children in hierarchy order after any inspector entries.
 * GetWaypoints returns that same list, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointCollector : MonoBehaviour
{
    public List<GameObject> waypointList = new List<GameObject>();

    void Start()
    {
        foreach (Transform t in transform)
        {
            waypointList.Add(t.gameObject);
        }
    }

    public List<GameObject> GetWaypoints()
    {
        return waypointList;
    }
}
