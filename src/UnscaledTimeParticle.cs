/*
 * Advances the ParticleSystem on this object, including child systems, by real frame time, so it
 * keeps animating when the time scale is zero.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    public bool play = true;
    private ParticleSystem particles;

    private void Awake()
    {
        particles = gameObject.GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (play)
        {
            particles.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
