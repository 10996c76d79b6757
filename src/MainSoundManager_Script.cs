/*
 * Sets the first atmosphere track on this object's AudioSource at start and plays it.
 */
using UnityEngine;

public class MainSoundManager_Script : MonoBehaviour {
	[SerializeField] private AudioClip[] AtmosphereTracks;
	private AudioSource AS;

	private void Start() {
		AS = GetComponent<AudioSource>();
		AS.clip = AtmosphereTracks[0];
		AS.Play();
	}

	private void Update() {

	}
}
