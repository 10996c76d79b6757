/*
 * Tracks the player's movement as a flag set and drives three looping sources: 0 footsteps, 1
 * heartbeat, 2 breathing. PlayerController calls the Start and Stop methods on transitions. Update
 * turns sustained running into a pressured state and sustained crouching into a focused state,
 * each with its own sounds. The object needs at least three AudioSources.
 */
using UnityEngine;

public class PlayerSoundManager_Script : MonoBehaviour
{
    [SerializeField]
    private AudioClip FootSteps;
    [SerializeField]
    private AudioClip Run;
    [SerializeField]
    private AudioClip Crawl;
    [SerializeField]
    private AudioClip HeartBeatsLow;
    [SerializeField]
    private AudioClip HeartBeatsHigh;
    [SerializeField]
    private AudioClip Breath1;
    [SerializeField]
    private AudioClip Breath2;

    private AudioSource[] AS;

    public EPlayerStatesLayer PlayerState;
    /// <summary>
    /// Falls while running and rises otherwise, clamped to 0..10; from 10, five seconds of running
    /// reach the threshold of 5.
    /// </summary>
    private float Pressure = 10;
    /// <summary>
    /// Seconds of crouching left before the focused state begins.
    /// </summary>
    private float Focus = 2;

    public static PlayerSoundManager_Script Instance { get; private set; }
    [System.Flags]
    public enum EPlayerStatesLayer
    {
        /// <summary>
        /// None and Normal share 0. Pressure and Focus mark running and crouching; Pressured and
        /// Focused are set by Update once those last long enough.
        /// </summary>
        None = 0,
        Normal = 0,
        Moving = 1 << 0,
        Crawling = 1 << 1,
        Runing = 1 << 2,
        Focused = 1 << 3,
        Pressured = 1 << 4,
        Focus = 1 << 5,
        Pressure = 1 << 6
    }

    // Use this for initialization
    void Start()
    {
        // Only the first instance is kept; a later one destroys its own game object.
        if (Instance != null)
        {
            Destroy(this.gameObject);
        }
        else
            Instance = this;
        AS = GetComponents<AudioSource>();

        AS[0].clip = FootSteps;
        AS[1].clip = HeartBeatsLow;
        AS[2].clip = Breath1;
        AS[0].loop = true;
        AS[1].loop = true;
        AS[2].loop = true;

        PlayerState = EPlayerStatesLayer.None;
    }

    // Update is called once per frame
    void Update()
    {
        if ((PlayerState & EPlayerStatesLayer.Moving) == EPlayerStatesLayer.Moving)
        {
            if (AS[0].isPlaying == false)
            {
                AS[0].Play();
            }
            if ((PlayerState & EPlayerStatesLayer.Pressure) == EPlayerStatesLayer.Pressure)
            {
                Pressure -= Time.deltaTime;
                // Entering the pressured state resets the value to 0, so leaving it takes five
                // full seconds without running.
                if (Pressure <= 5 && (PlayerState & EPlayerStatesLayer.Pressured) != EPlayerStatesLayer.Pressured)
                {
                    Pressure = 0;
                    PlayerState |= EPlayerStatesLayer.Pressured;
                    AS[1].clip = HeartBeatsHigh;
                    AS[1].Play();
                    AS[2].Play();
                }
            }
            else
            {
                Pressure += Time.deltaTime;
                if (Pressure >= 5 && (PlayerState & EPlayerStatesLayer.Pressured) == EPlayerStatesLayer.Pressured)
                {
                    PlayerState &= ~EPlayerStatesLayer.Pressured;
                    AS[1].clip = HeartBeatsLow;
                    AS[2].Stop();
                    // The low heartbeat keeps playing only while the player is still focused.
                    if ((PlayerState & EPlayerStatesLayer.Focused) == EPlayerStatesLayer.Focused)
                    {
                        AS[1].Play();
                    }
                    else
                    {
                        AS[1].Stop();
                    }
                }
            }
        }
        else
        {
            Pressure += Time.deltaTime;
            if (Pressure >= 5 && (PlayerState & EPlayerStatesLayer.Pressured) == EPlayerStatesLayer.Pressured)
            {
                PlayerState &= ~EPlayerStatesLayer.Pressured;
                AS[1].clip = HeartBeatsLow;
                AS[2].Stop();
                if ((PlayerState & EPlayerStatesLayer.Focused) == EPlayerStatesLayer.Focused)
                {
                    AS[1].Play();
                }
                else
                {
                    AS[1].Stop();
                }
            }
        }
        Pressure = Mathf.Clamp(Pressure, 0, 10);

        if ((PlayerState & EPlayerStatesLayer.Focus) == EPlayerStatesLayer.Focus)
        {
            Focus -= Time.deltaTime;
            // From 2, two seconds of crouching set Focused and start the heartbeat if it is
            // silent.
            if ((PlayerState & EPlayerStatesLayer.Focused) != EPlayerStatesLayer.Focused && Focus <= 0)
            {
                Focus = 0;
                PlayerState |= EPlayerStatesLayer.Focused;
                if (AS[1].isPlaying == false)
                {
                    AS[1].Play();
                }
            }
        }
        else if ((PlayerState & EPlayerStatesLayer.Focused) == EPlayerStatesLayer.Focused)
        {
            // Focus is reset only after Focused was reached; stopping a crouch after 1.5 seconds
            // leaves 0.5, so the next crouch focuses in half a second.
            Focus = 2;
            PlayerState &= ~EPlayerStatesLayer.Focused;
            if ((PlayerState & EPlayerStatesLayer.Pressured) != EPlayerStatesLayer.Pressured)
            {
                AS[1].Stop();
            }
        }
    }

    public void StartRuning()
    {
        // Running and crawling exclude each other: starting one stops the other first, restoring
        // its default clips.
        if ((PlayerState & EPlayerStatesLayer.Crawling) == EPlayerStatesLayer.Crawling)
        {
            StopCrouching();
        }
        AS[0].clip = Run;
        PlayerState |= (EPlayerStatesLayer.Runing | EPlayerStatesLayer.Pressure);
    }

    public void StopRuning()
    {
        AS[0].clip = FootSteps;
        PlayerState &= ~(EPlayerStatesLayer.Runing | EPlayerStatesLayer.Pressure);
    }

    public void StartCrouching()
    {
        if ((PlayerState & EPlayerStatesLayer.Runing) == EPlayerStatesLayer.Runing)
        {
            StopRuning();
        }
        AS[0].clip = Crawl;
        AS[2].clip = Breath2;
        // When already pressured, breathing restarts with the crouching clip.
        if ((PlayerState & EPlayerStatesLayer.Pressured) == EPlayerStatesLayer.Pressured)
        {
            AS[2].Play();
        }
        PlayerState |= (EPlayerStatesLayer.Crawling | EPlayerStatesLayer.Focus);
    }

    public void StopCrouching()
    {
        AS[0].clip = FootSteps;
        AS[2].clip = Breath1;
        if ((PlayerState & EPlayerStatesLayer.Pressured) == EPlayerStatesLayer.Pressured)
        {
            AS[2].Play();
        }
        PlayerState &= ~(EPlayerStatesLayer.Crawling | EPlayerStatesLayer.Focus);
    }

    public void StartMoving()
    {
        if (AS[0].isPlaying == false)
        {
            AS[0].Play();
        }
        PlayerState |= EPlayerStatesLayer.Moving;
    }

    public void StopMoving()
    {
        AS[0].Stop();
        PlayerState &= ~EPlayerStatesLayer.Moving;
    }
}
