// Stand-in for UnityEngine.ParticlePhysicsExtensions (Unity engine): particles collide with nothing here, so there are no collision events.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ParticlePhysicsExtensions
    {
        public static int GetSafeCollisionEventSize(this ParticleSystem ps)
        {
            return 0;
        }

        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            if (collisionEvents != null) collisionEvents.Clear();
            return 0;
        }

        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, ParticleCollisionEvent[] collisionEvents)
        {
            return 0;
        }
    }
}
