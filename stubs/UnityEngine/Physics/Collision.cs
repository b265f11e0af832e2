// Stand-in for UnityEngine.Collision (Unity engine): the other side of a collision, as its receiver sees it.
namespace UnityEngine
{
    public class Collision
    {
        internal Collider colliderField;
        internal Vector3 relativeVelocityField;
        internal ContactPoint[] contactsField = new ContactPoint[0];

        public Rigidbody rigidbody => colliderField != null ? colliderField.attachedRigidbody : null;

        /// <summary>The other body's object (its Rigidbody's when it has one, as in Unity).</summary>
        public GameObject gameObject
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.gameObject : colliderField != null ? colliderField.gameObject : null;
            }
        }

        public Transform transform => gameObject != null ? gameObject.transform : null;

        public Vector3 relativeVelocity => relativeVelocityField;

        public ContactPoint[] contacts => contactsField;
    }
}
