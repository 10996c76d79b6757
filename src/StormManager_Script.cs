/*
 * Fires lightning at random intervals: when the timer expires the light is enabled for a single
 * frame and the thunder clip plays at a randomly chosen child of ThunderPositions.
 */
using UnityEngine;

public class StormManager_Script : MonoBehaviour
{
    [SerializeField] [Range(0, 30)] private int MinDelta = 10;
    [SerializeField] [Range(0, 30)]private int DeltaTimer;
    [SerializeField] private AudioClip ThunderSound;
    [SerializeField] private Transform ThunderPositions;
    private Transform[] ThunderPos;
    [SerializeField] private Light Lightning;
    private float Timer;

    void Start ()
    {
        ThunderPos = new Transform[ThunderPositions.childCount];
        int i = 0;
        foreach (Transform t in ThunderPositions)
            ThunderPos[i++] = t;
        // Integer Random.Range excludes its maximum, so MinDelta 10 and DeltaTimer 5 give a delay
        // of 10 to 19 seconds.
        Timer = Time.time + Random.Range(MinDelta, (DeltaTimer * 2) + MinDelta);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Lightning.enabled)
            Lightning.enabled = false;

        if(Timer <= Time.time)
        {
            Lightning.enabled = true;
            EventSoundManager_Script.PlayOneShot(ThunderSound, ThunderPos[Random.Range(0, ThunderPositions.childCount)].position, true, 1, null);
            Timer = Time.time + Random.Range(MinDelta, (DeltaTimer * 2) +MinDelta) ;
        }
    }
}
