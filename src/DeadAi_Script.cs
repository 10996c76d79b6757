/*
 * Plays a repeating whoosh from a 3D AudioSource, quickening and, after Agony, fading; its other
 * methods play a growl, start particles with a sound, or set Win_Script.Instance.Event.
 */
using UnityEngine;

public class DeadAi_Script : MonoBehaviour
{
    [SerializeField] private ParticleSystem ParticleSystem;

    [SerializeField] private AudioClip EndSound;

    [SerializeField] private AudioClip AgonySound;

    [SerializeField] private AudioClip AC_Woosh;

    private float TimerParticle = 1f;

    void Start()
    {
        AS = gameObject.AddComponent<AudioSource>();
        AS.spatialBlend = 1f;
        TimerParticle = Time.time + 2;
    }

    private float Diff;

    private float Diff2;

    private bool FadeSound;

    private AudioSource AS;

    void Update()
    {
        // The timer is compared to Time.time yet also reduced by deltaTime, so each whoosh comes
        // after about half its nominal gap. Example: gaps start at 1 − Diff = 1 s nominal, shrink
        // by 0.1 each whoosh and stop at 0.2; volume drops 0.1 per whoosh once FadeSound is set.
        if (TimerParticle <= Time.time)
        {

            AS.PlayOneShot(AC_Woosh, 1f - Diff2);

            TimerParticle = Time.time + (1 - Diff);
            Diff += 0.1f;
            if (Diff > 0.8f)
            {
                Diff = 0.8f;

            }

            if (FadeSound)
            {
                Diff2 += 0.1f;
            }
        }
        TimerParticle -= Time.deltaTime;

    }

    private void Growl()
    {
        EventSoundManager_Script.PlayOneShot(EndSound, null, false, default, 0.5f);

    }

    private void Agony()
    {
        FadeSound = true;
    }

    private void Dead()
    {
        Win_Script.Instance.Event = true;

    }

    private void Particle()
    {
        ParticleSystem.Play();
        EventSoundManager_Script.PlayOneShot(AgonySound, transform.position, true);

        
    }
}
