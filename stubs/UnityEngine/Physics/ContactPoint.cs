// Stand-in for UnityEngine.ContactPoint (Unity engine): a point where two colliders touch, with the normal pointing toward the receiving collider.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 pointField, normalField;
        internal Collider thisField, otherField;

        public Vector3 point => pointField;

        public Vector3 normal => normalField;

        /// <summary>The receiver's own collider.</summary>
        public Collider thisCollider => thisField;

        public Collider otherCollider => otherField;
    }
}
