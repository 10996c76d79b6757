/*
 * Tracks whether the player and the AI entity are inside this room through trigger events, and
 * lets other scripts open, close, lock and query the room's doors and hiding spots. Entering or
 * leaving sets or clears one bit per entity and points that entity's CurrentRoom at this room or
 * back to null. Locking keeps a count in LockedDoors, which LockRandomDoor uses to stop before the
 * last unlocked door and which UnlockAllDoors resets.
 */
using UnityEngine;

public class RoomManager_Script : MonoBehaviour
{
    [SerializeField] private DoorScript_2[] Doors;
    [SerializeField] private HidingSpot_Script[] HidingSpots;
    /// <summary>
    /// Counts doors locked through LockRandomDoor or LockClosestDoorFrom since the last
    /// UnlockAllDoors; doors locked any other way are not counted.
    /// </summary>
    private int LockedDoors;
    /// <summary>
    /// Each entity owns one bit, so both can be present at once: Pepito entering then Bibiche gives
    /// 1 | 2 = 3, equal to All.
    /// </summary>
    private EEntityInRoomLayers CurrentEntitiesInRoom;

    public bool IsPepitoInRoom
    {
        get
        {
            return (CurrentEntitiesInRoom & EEntityInRoomLayers.Pepito) == EEntityInRoomLayers.Pepito;
        }
        set
        {
        }
    }

    private enum EEntityInRoomLayers
    {
        None = 0,
        Pepito = 1,
        Bibiche = 2,
        All = 3
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Linear scan for the door nearest Position; Doors needs at least one entry because Doors[0]
    /// seeds the search, and with &lt;= a later door wins a tie.
    /// </summary>
    private DoorScript_2 GetClosestDoorFrom(Vector3 Position)
    {
        DoorScript_2 closestDoor = Doors[0];
        float closestDistance = (closestDoor.transform.position - Position).magnitude;
        for (int i = 1; i < Doors.Length; i++)
        {
            float distance = (Doors[i].transform.position - Position).magnitude;
            if (distance <= closestDistance)
            {
                closestDistance = distance;
                closestDoor = Doors[i];
            }
        }
        return closestDoor;
    }

    private HidingSpot_Script GetClosestHidingSpot(Vector3 Position)
    {
        // With no hiding spots this returns null, so callers must handle it.
        if (HidingSpots.Length <= 0)
            return null;

        HidingSpot_Script closestSpot = HidingSpots[0];
        float closestDistance = (closestSpot.transform.position - Position).magnitude;
        for (int i = 1; i < HidingSpots.Length; i++)
        {
            float distance = (HidingSpots[i].transform.position - Position).magnitude;
            if (distance <= closestDistance)
            {
                closestDistance = distance;
                closestSpot = HidingSpots[i];
            }
        }
        return closestSpot;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Bibiche"))
        {
            other.GetComponent<AI_Controller>().CurrentRoom = this;
            CurrentEntitiesInRoom |= EEntityInRoomLayers.Bibiche;
        }
        else if (other.tag.Equals("Player"))
        {
            other.GetComponent<ChildClass>().CurrentRoom = this;
            CurrentEntitiesInRoom |= EEntityInRoomLayers.Pepito;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Bibiche"))
        {
            other.GetComponent<AI_Controller>().CurrentRoom = null;
            // Clearing only this entity's bit leaves the other entity's presence intact.
            CurrentEntitiesInRoom &= ~EEntityInRoomLayers.Bibiche;
        }
        else if (other.tag.Equals("Player"))
        {
            other.GetComponent<ChildClass>().CurrentRoom = null;
            CurrentEntitiesInRoom &= ~EEntityInRoomLayers.Pepito;
        }
    }

    public void CloseAllDoors()
    {
        foreach (DoorScript_2 door in Doors)
            door.Close(null);
    }

    public void OpenAllDoors()
    {
        foreach (DoorScript_2 door in Doors)
            door.Open(null);
    }

    public bool LockRandomDoor()
    {
        // Stops once all but one door is locked, e.g. with 3 doors it refuses after 2, so the
        // retry loop below can find an unlocked door as long as LockedDoors matches the locked
        // doors.
        if (LockedDoors >= Doors.Length - 1)
            return false;

        int index = Random.Range(0, Doors.Length);
        while (Doors[index].Locked)
            index = Random.Range(0, Doors.Length);

        LockedDoors++;
        return Doors[index].Locked = true;
    }

    public bool LockClosestDoorFrom(Vector3 Position)
    {
        DoorScript_2 door = GetClosestDoorFrom(Position);
        // An already locked closest door is not counted twice; failure is reported instead.
        if (door.Locked)
            return false;

        LockedDoors++;
        return door.Locked = true;
    }

    public void UnlockAllDoors()
    {
        foreach (DoorScript_2 door in Doors)
            door.Locked = false;
        LockedDoors = 0;
    }

    public DoorScript_2 ClosestDoorFrom(Vector3 Position)
    {
        return GetClosestDoorFrom(Position);
    }

    public bool GetClosestOpenDoorFrom(out DoorScript_2 ClosestOpenDoor, Vector3 Position)
    {
        // The first open door in array order seeds the search; if every door is closed the out
        // value stays null and false is returned.
        ClosestOpenDoor = null;
        foreach (DoorScript_2 door in Doors)
        {
            if (!door.Closed)
            {
                ClosestOpenDoor = door;
                break;
            }
        }

        if (ClosestOpenDoor == null)
            return false;

        float closestDistance = (ClosestOpenDoor.transform.position - Position).magnitude;
        // Starting at 1 is enough: a seed at index 0 needs no recheck, and a later seed only
        // compares equal to itself.
        for (int i = 1; i < Doors.Length; i++)
        {
            if (!Doors[i].Closed)
            {
                float distance = (Doors[i].transform.position - Position).magnitude;
                if (distance <= closestDistance)
                {
                    closestDistance = distance;
                    ClosestOpenDoor = Doors[i];
                }
            }
        }
        return true;
    }

    public HidingSpot_Script ClosestHidingSpotFrom(Vector3 Position)
    {
        return GetClosestHidingSpot(Position);
    }

    public HidingSpot_Script GetRandomHidingSpot()
    {
        if (HidingSpots.Length <= 0)
            return null;

        return HidingSpots[Random.Range(0, HidingSpots.Length)];
    }
}
