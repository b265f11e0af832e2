// Stand-in for UnityEngine.ParticleCollisionEvent (Unity engine): where a particle hit a collider.
namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
        internal Vector3 m_Intersection;
        internal Vector3 m_Normal;
        internal Vector3 m_Velocity;
        internal Component m_ColliderComponent;

        public Vector3 intersection { get { return m_Intersection; } }
        public Vector3 normal { get { return m_Normal; } }
        public Component colliderComponent { get { return m_ColliderComponent; } }
    }
}
