/*
 * Animates a Light. A flame follows a sine wave around its base intensity, with a random phase per
 * light. A lightning bolt flashes at random intervals between 0.5 and 1.5 times fFrequency and
 * settles back with slight noise between flashes. Synchronized bolts copy the first synchronized
 * bolt to wake.
 */
using UnityEngine;

public class LightClass : MonoBehaviour
{
    public enum eLightCategory { Flame, LightningBolt };
    public eLightCategory LightCategory;
    public float fAmplitude;
    public float fFrequency;
    private float fIntensity;
    private float fRandomInterval;
    public bool bSynchronized;
    Light lLight;

    /// <summary>
    /// Shared by all lights; the first synchronized bolt to run Awake becomes the one the others
    /// copy.
    /// </summary>
    static LightClass MainLight;

    void Awake()
    {
        lLight = GetComponent<Light>();
        fIntensity = lLight.intensity;
        if (LightCategory == eLightCategory.Flame)
        {
            fRandomInterval = Random.value;
        }
        else if (LightCategory == eLightCategory.LightningBolt)
        {
            // For bolts, fRandomInterval holds the absolute time of the next flash.
            fRandomInterval = Time.realtimeSinceStartup + fFrequency * (Random.value + 0.5f);
            if (bSynchronized && MainLight == null)
            {
                MainLight = this;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LightCategory == eLightCategory.Flame)
        {
            // Simplifies to base + sin × amplitude, so the intensity ranges from base − amplitude
            // to base + amplitude.
            lLight.intensity = fIntensity - fAmplitude + (1 + Mathf.Sin((Time.realtimeSinceStartup + fRandomInterval) * fFrequency)) * fAmplitude;
        }
        else if (LightCategory == eLightCategory.LightningBolt)
        {
            if (bSynchronized && MainLight != this)
            {
                lLight.intensity = MainLight.lLight.intensity;
            }
            else if (Time.realtimeSinceStartup >= fRandomInterval)
            {
                lLight.intensity = fIntensity + fAmplitude;
                fRandomInterval = Time.realtimeSinceStartup + fFrequency * (Random.value + 0.5f);
            }
            else
            {
                // Eases toward the base intensity plus noise of up to ±5% of the amplitude, at a
                // rate of deltaTime × 5.
                lLight.intensity = Mathf.Lerp(lLight.intensity, fIntensity + (Random.value - 0.5f) * 0.1f * fAmplitude, Time.deltaTime * 5);
            }
        }
    }
}
