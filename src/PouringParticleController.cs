/*
 * Trims a separate visual particle system whenever this system's particles hit something. It
 * averages the collision points with the hit object and keeps only visual particles above that
 * height, so the stream appears to stop at the surface. The average is also drawn as a gizmo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PouringParticleController : MonoBehaviour
{
    [SerializeField] private ParticleSystem visualParticleSystem;
    private ParticleSystem particleSystem;
    private ParticleSystem.Particle[] visualParticles;
    /// <summary>
    /// This list is reused across callbacks, and GetCollisionEvents refills it each time.
    /// </summary>
    private List<ParticleCollisionEvent> collisionEvents;

    private Vector3 avgIntersecionPoint;

    private void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other)
    {
        avgIntersecionPoint = Vector3.zero;
        // The array is sized to the current count so GetParticles can copy every live visual
        // particle.
        visualParticles = new ParticleSystem.Particle[visualParticleSystem.particleCount];
        visualParticleSystem.GetParticles(visualParticles);
        particleSystem.GetCollisionEvents(other, collisionEvents);

        if (visualParticles == null || visualParticles.Count() == 0 || !visualParticles.Any())
            return;

        foreach (var collion in collisionEvents)
        {
            avgIntersecionPoint += collion.intersection;
        }

        // Takes the mean of the intersection points, so points at heights 1 and 3 give 2.
        avgIntersecionPoint /= collisionEvents.Count;

        // Particle positions are compared directly with a world-space height, which matches only
        // when the visual system simulates in world space.
        var acceptedParticles = Array.FindAll(
            visualParticles,
            (ParticleSystem.Particle value) => value.position.y > avgIntersecionPoint.y);

        // Passing the filtered count replaces the live set, which removes every particle at or
        // below the average height.
        visualParticleSystem.SetParticles(acceptedParticles, acceptedParticles.Length);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(avgIntersecionPoint, 0.025f);
    }
}
