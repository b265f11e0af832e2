// Stand-in for UnityEngine.Joint (Unity engine): holds its settings; it exerts no force and never breaks, but (as in Unity) the two bodies it joins don't collide unless enableCollision is set.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }

        public float breakForce { get; set; } = float.PositiveInfinity;

        public Vector3 anchor { get; set; }

        public Vector3 connectedAnchor { get; set; }

        public Vector3 axis { get; set; } = Vector3.right;

        public bool autoConfigureConnectedAnchor { get; set; } = true;

        public bool enableCollision { get; set; }

        public float massScale { get; set; } = 1f;

        /// <summary>The force the joint applies: none in the stand-in.</summary>
        public Vector3 currentForce => Vector3.zero;

        protected internal override void OnComponentAdded() => Physics.RegisterJoint(this);

        protected internal override void OnComponentRemoved() => Physics.UnregisterJoint(this);
    }
}
