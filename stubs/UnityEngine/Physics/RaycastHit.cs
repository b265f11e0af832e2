// Stand-in for UnityEngine.RaycastHit (Unity engine): what a ray or sweep query hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider colliderField;

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        /// <summary>For a box face hit: the face's coordinates from 0 to 1; zero otherwise.</summary>
        public Vector2 textureCoord { get; internal set; }

        public Collider collider => colliderField;

        /// <summary>The hit Rigidbody's transform, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (colliderField == null) return null;
                Rigidbody rb = colliderField.attachedRigidbody;
                return rb != null ? rb.transform : colliderField.transform;
            }
        }
    }
}
