/*
 * Activate opens the linked DoorScript and closes it two seconds later through Invoke. With no
 * door found, Activate does nothing.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public Transform AnimPosition;
    public string AnimToPlay;

    [SerializeField] private DoorScript Door;

    private void Awake()
    {
        Door = Door != null ? Door : GetComponent<DoorScript>();
    }

    public void Activate()
    {
        if (Door != null)
        {
            Door.Open();
            Invoke("Close", 2f);
        }
    }

    void Close()
    {
        Door.Close();
    }
}
