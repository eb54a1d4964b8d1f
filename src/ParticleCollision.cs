/*
 * Puts out fires hit by this particle system: on each particle collision with a GameObject, it
 * fetches the collision events into a reused list and calls Extinguish on any ExtinguishableFire
 * found on each hit collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();
    private ParticleSystem m_ParticleSystem;

    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);
        for (int i = 0; i < numCollisionEvents; i++) {
            var extinguishableFire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if(extinguishableFire != null){
              extinguishableFire.Extinguish();
            }
        }
    }
}
