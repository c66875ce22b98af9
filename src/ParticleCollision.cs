/*
 * Turns particle hits into calls to Extinguish on each struck collider that carries an
 * ExtinguishableFire component. Start caches the attached ParticleSystem. OnParticleCollision then
 * reads every collision event with the given object into a list kept as a field, so each call
 * refills the same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleCollision : MonoBehaviour
{
    //List which holds the collisions that happened
    List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    ParticleSystem m_ParticleSystem;

    void Start()
    {
        //Get the Particle System attached to this GameObject
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        int eventCount = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        // Only the first eventCount entries hold this call's collisions; the loop ignores anything
        // beyond them.
        for (int i = 0; i < eventCount; i++)
        {
            var exf = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if (exf != null)
            {
                exf.Extinguish();
            }
        }
    }
}
