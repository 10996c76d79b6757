/*
 * Holds a numeric ID that InterestZone assigns at start.
 */
using UnityEngine;

public class InterestPoint : MonoBehaviour
{
    public uint ID;


    void Start()
    {
    }

}
