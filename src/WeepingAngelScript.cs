/*
 * Within 10 units of the player, turns this object to face PlayerController.child's camera, but
 * only while IsVisibleFrom reports its renderer unseen by that camera.
 */
using UnityEngine;

public class WeepingAngelScript : MonoBehaviour {

    private Renderer rend;

    // Use this for initialization
    void Start () {
        rend = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Vector3.Distance(transform.position, PlayerController.child.transform.position) < 10 )
        {
            if (!rend.IsVisibleFrom(PlayerController.child.MainCamera))
            {
                transform.LookAt(PlayerController.child.MainCamera.transform);

            }

        }
    }
}
