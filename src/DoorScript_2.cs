/*
 * Drives a pair of door animators through the bool "IsOpen" and plays the open or close clip on
 * each door's AudioSource. Closed is true only when neither door is open. Activate toggles one
 * door even while Locked, while Open and Close respect Locked and act on a given door or, when
 * none is given, on both.
 */
using UnityEngine;
using UnityEngine.AI;

public class DoorScript_2 : MonoBehaviour {
	public bool Closed { get { return !(Door1.GetBool("IsOpen") | Door2.GetBool("IsOpen")); } }
    public bool Locked;
	[SerializeField] private Animator Door1 = null;
	[SerializeField] private Animator Door2 = null;
	[SerializeField] private AudioClip OpeningSound = null;
	[SerializeField] private AudioClip CloseSound = null;

	private void Awake() {
        if (Locked)
        {
            // A locked pair turns off the OffMeshLink on both doors so agents cannot route through
            // them.
            Door1.GetComponent<OffMeshLink>().activated = false;
        }
        if (Locked)
        {
            Door2.GetComponent<OffMeshLink>().activated = false;
        }
	}

    public void Activate(Animator Door) {
		bool WasOpen = Door.GetBool("IsOpen");
		Door.SetBool("IsOpen", !WasOpen);
		Door.GetComponent<AudioSource>().PlayOneShot(!WasOpen ? OpeningSound : CloseSound);
	}

	public void Close(Animator Door = null) {
		if (!Locked) {
			if (Door != null) {
				Door.SetBool("IsOpen", false);
				Door.GetComponent<AudioSource>().PlayOneShot(CloseSound);
			} else {
				Door1.SetBool("IsOpen", false);
				Door2.SetBool("IsOpen", false);
				// When both doors close, only Door2 plays the sound, so the clip is heard once.
				Door2.GetComponent<AudioSource>().PlayOneShot(CloseSound);
			}
		}
	}

	public void Open(Animator Door = null) {
		if (!Locked) {
			if (Door != null) {
				Door.SetBool("IsOpen", true);
				Door.GetComponent<AudioSource>().PlayOneShot(OpeningSound);
			} else {
				Door1.SetBool("IsOpen", true);
				Door2.SetBool("IsOpen", true);
				// When both doors open, only Door1 plays the sound.
				Door1.GetComponent<AudioSource>().PlayOneShot(OpeningSound);
			}
		}
	}
}
