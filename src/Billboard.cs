/*
 * Each frame, turns the object to face the main camera around its vertical axis, keeping its
 * existing x and z rotation.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {

        Quaternion Result = Quaternion.LookRotation(Camera.main.transform.position -
            transform.position);

        Quaternion temp = transform.localRotation;
        // Only yaw comes from the look rotation, so the object never tilts toward a camera above
        // or below it.
        Result.eulerAngles = new Vector3(temp.eulerAngles.x,
            Result.eulerAngles.y, temp.eulerAngles.z);

        transform.localRotation = Result;

    }
}
