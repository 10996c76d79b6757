/*
 * Places amulets in five child slots and ends the game once the shared amulet count reaches five.
 * While the player stands in its trigger, it registers itself on the player's ChildClass and
 * clears that on exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Altar : MonoBehaviour
{
    [SerializeField] Transform AmuletSlots;
    Transform[] Slots;

    void Start()
    {
        Slots = new Transform[5];
        int i = 0;
        // Children of AmuletSlots fill the array in hierarchy order.
        foreach (Transform slot in AmuletSlots)
        {
            Slots[i++] = slot;
        }
    }

    void Update()
    {
        if (ChildClass.iAmuletCount == 5)
        {
            // Reset before LaunchEnd, so the check does not fire again on later frames.
            ChildClass.iAmuletCount = 0;
            Win_Script.LaunchEnd();
        }
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.gameObject.tag == "Player")
            coll.GetComponent<ChildClass>().Altar = this;
    }

    public void OnTriggerExit(Collider coll)
    {
        if (coll.transform.gameObject.tag == "Player")
            coll.GetComponent<ChildClass>().Altar = null;
    }

    public static void Win()
    {
        SceneManager.LoadScene(0);
    }

    public void PlaceAmulet(Transform Amulet)
    {
        Amulet.parent = transform;
        // The slot is chosen by the count before the increment, so the first amulet goes to slot 0
        // and the fifth to slot 4.
        Amulet.position = Slots[ChildClass.iAmuletCount].position;
        Amulet.rotation = Slots[ChildClass.iAmuletCount].rotation;
        ChildClass.iAmuletCount++;
    }

}
