// Stand-in for UnityEngine.Collider (Unity engine): the base of the collider kinds, abstract as in Unity (only a box, sphere, capsule or mesh collider can be added); a shape in world space from its transform, kept in the physics registry for queries and trigger/collision messages.
using N = System.Numerics;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set => enabledField = value;
        }

        public bool isTrigger { get; set; }

        public float contactOffset { get; set; } = Physics.DefaultContactOffset;

        /// <summary>World axis-aligned bounds, from the transform as it is now.</summary>
        public Bounds bounds => GetShape().GetBounds();

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!IsLive) return false;
            N.Vector3 d = PhysicsShape.V(ray.direction);
            if (d.LengthSquared() < 1e-12f) return false;
            d = N.Vector3.Normalize(d);
            return Physics.RaycastOne(this, GetShape(), PhysicsShape.V(ray.origin), d, maxDistance, out hitInfo);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        // ---- for the physics stand-in ----

        /// <summary>The collider's world shape; each kind builds it from its own parameters.</summary>
        internal abstract PhysicsShape GetShape();

        /// <summary>Alive, enabled and on an active object: only such colliders are seen by physics.</summary>
        internal bool IsLive => this != null && enabledField && gameObject != null && gameObject.activeInHierarchy;

        protected internal override void OnComponentAdded() => Physics.Register(this);

        protected internal override void OnComponentRemoved() => Physics.Unregister(this);
    }
}
