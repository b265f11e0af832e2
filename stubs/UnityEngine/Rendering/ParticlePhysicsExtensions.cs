// Stand-in for UnityEngine.ParticlePhysicsExtensions (Unity engine): the collision events of a system's last step with one object.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ParticlePhysicsExtensions
    {
        public static int GetSafeCollisionEventSize(this ParticleSystem ps)
        {
            int n = 0;
            foreach (var events in ps.m_Collisions.Values) n += events.Count;
            return n;
        }

        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            if (collisionEvents == null) return 0;
            collisionEvents.Clear();
            List<ParticleCollisionEvent> events;
            if (ps != null && go != null && ps.m_Collisions.TryGetValue(go, out events)) collisionEvents.AddRange(events);
            return collisionEvents.Count;
        }

        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            List<ParticleCollisionEvent> events;
            if (collisionEvents == null || ps == null || go == null || !ps.m_Collisions.TryGetValue(go, out events)) return 0;
            int n = System.Math.Min(events.Count, collisionEvents.Length);
            events.CopyTo(0, collisionEvents, 0, n);
            return n;
        }
    }
}
