/*
 * Opens and closes a door through the Animator bool "bIsOpened", and does nothing at all while
 * bLocked is set. When locked, Awake turns off the OffMeshLink on this object so navigation agents
 * cannot path through the door.
 */
using UnityEngine;
using UnityEngine.AI;

public class DoorScript : MonoBehaviour
{
    public Animator animator;
    public OffMeshLink offMeshLink; 
    public bool bLocked;


    void Awake()
    {
        offMeshLink = GetComponent<OffMeshLink>();
        if (bLocked && offMeshLink != null)
        {
            offMeshLink.activated = false;
        }
    }

    public void Activate()
    {
        if (!bLocked)
        {
            // Activate flips the door to the opposite of its current animator state.
            if (!animator.GetBool("bIsOpened"))
            {
                animator.SetBool("bIsOpened", true);
            }
            else
            {
                animator.SetBool("bIsOpened", false);
            }
        }
    }

    public void Close()
    {
        if (!bLocked)
            animator.SetBool("bIsOpened", false);
    }

    public void Open()
    {
        if (!bLocked)
            animator.SetBool("bIsOpened", true);
    }
}
