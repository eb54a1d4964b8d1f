/*
 * Stops the assigned particle system when Extinguish is called on it.
 */
using UnityEngine;

public class ExtinguishableFire : MonoBehaviour
{
    public ParticleSystem fireParticleSystem;

    public void Extinguish()
    {
        fireParticleSystem.Stop();
    }
}
