/*
 * Keeps track of a child hidden in a spot with several doors. AnimPositions, HiddenPositions and
 * Doors are matched by index, so the chosen door picks both positions. Search reports whether
 * anyone is hidden there.
 */
using UnityEngine;

public class HidingSpot_Script : MonoBehaviour {
    [SerializeField] Transform[] AnimPositions;
	[SerializeField] Transform[] HiddenPositions;
	[SerializeField] Animator[] Doors;
	private ChildClass Pepito;

	public Transform Hide(Animator Door, ChildClass Pepito, out Transform HiddenPos) {
		this.Pepito = Pepito;

		Door.SetBool("Open", true);
		// A door's index in Doors selects the matching entry in the other two arrays.
		int Position = System.Array.IndexOf(Doors, Door);

		HiddenPos = HiddenPositions[Position];
		return AnimPositions[Position];
	}

	public void GetOut(Animator Door) {
		Pepito = null;
		Door.SetBool("Open", true);
		Door.SetBool("HalfOpen", false);
	}

	public bool Search() {
		return Pepito != null;
	}

    public void HalfOpenDoor(Animator Door)
    {
        Door.SetBool("HalfOpen", !Door.GetBool("HalfOpen"));
    }
}
