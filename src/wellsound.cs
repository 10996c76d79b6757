/*
 * The first time an object with a PlayerController enters, plays the AudioSource and the particle
 * system; leaving afterwards stops the particles, and bPlayed keeps the sound from replaying.
 */
using UnityEngine;

public class wellsound : MonoBehaviour
{

    [SerializeField] private ParticleSystem PS;
	private AudioSource audio;
    private bool bPlayed = false;

	// Use this for initialization
	void Start ()
    {
        audio = GetComponent<AudioSource>();
	}

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.GetComponent<PlayerController>() && !bPlayed)
        {
            audio.Play();
            PS.Play();
            bPlayed = true;
        }
    }

    private void OnTriggerExit(Collider coll)
    {
        if (coll.GetComponent<PlayerController>() && bPlayed)
        {
            PS.Stop();
        }
    }
}
