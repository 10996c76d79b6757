/*
 * Exposes zones and theVoid through a static instance set in Start; a later copy destroys only its
 * own component, leaving its GameObject in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneManager : MonoBehaviour {
    
    public static ZoneManager instance; // Singleton
    
    public List<Transform> zones;
    public Transform theVoid;
    
    public uint ZoneID = 1;

	// Use this for initialization
	void Start ()
    {
	    if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
	}
	
}
