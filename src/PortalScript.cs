/*
 * Shows the emitter for three seconds per Activate; a repeat call still hides it three seconds
 * after the first.
 */
using UnityEngine;

public class PortalScript : MonoBehaviour {

    public ParticleSystem emitter;

    // Use this for initialization
    void Start () {
        emitter.gameObject.SetActive(false);
    }
	
    public void Activate()
    {
        emitter.gameObject.SetActive(true);
        Invoke("Desactivate", 3.0f);
    }

    void Desactivate()
    {
        emitter.gameObject.SetActive(false);
    }
}
