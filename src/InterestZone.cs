/*
 * At start, takes the next zone ID from ZoneManager, registers this zone's transform there, and
 * numbers its listed points upward from PointID, e.g. 1, 2, 3. Every listed point needs an
 * InterestPoint component.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterestZone : MonoBehaviour
{
    public uint ID;
    public List<Transform> InterestPoints;
    public uint PointID = 1;
    // Start is called before the first frame update
    void Start()
    {
        ID = ZoneManager.instance.ZoneID++;
        ZoneManager.instance.zones.Add(transform);

        foreach (Transform Point in InterestPoints)
        {
            Point.GetComponent<InterestPoint>().ID = PointID++;
        }
    }
}
