// Stand-in for UnityEngine.ParticlePhysicsExtensions (Unity engine): the collision events of a system's last step with one object.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ParticlePhysicsExtensions
    {
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            if (collisionEvents == null) return 0;
            collisionEvents.Clear();
            List<ParticleCollisionEvent> events;
            if (ps != null && go != null && ps.m_Collisions.TryGetValue(go, out events)) collisionEvents.AddRange(events);
            return collisionEvents.Count;
        }
    }
}
