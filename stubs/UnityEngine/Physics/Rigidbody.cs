// Stand-in for UnityEngine.Rigidbody (Unity engine): holds its settings and velocities; forces change the velocity per ForceMode, nothing moves or falls by itself; position/rotation and Move* act on the transform.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 angularVelocityField;
        bool sleeping;

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity
        {
            get => angularVelocityField;
            set => angularVelocityField = Vector3.ClampMagnitude(value, maxAngularVelocity);
        }

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation
                                       : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public float maxAngularVelocity { get; set; } = 7f;

        public float maxDepenetrationVelocity { get; set; } = 1e32f;

        public float sleepThreshold { get; set; } = 0.005f;

        /// <summary>
        /// Goes straight to the transform; in Unity, setting this moves the body and the transform
        /// catches up only after the next physics step.
        /// </summary>
        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void MovePosition(Vector3 position) { transform.position = position; sleeping = false; }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; sleeping = false; }

        public void WakeUp() => sleeping = false;

        /// <summary>
        /// Stays false here because nothing sets sleeping; Unity lets a body fall asleep once its
        /// motion stays below sleepThreshold.
        /// </summary>
        public bool IsSleeping() => sleeping;

        /// <summary>
        /// Empty here; Unity recomputes the centre of mass from the attached colliders.
        /// </summary>
        public void ResetCenterOfMass() { }

        public void ResetInertiaTensor() { }

        // ---- forces: the velocity change of one physics step (no integration follows) ----

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 dv = Change(force, mode);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) dv.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) dv.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) dv.z = 0f;
            velocity += dv;
            sleeping = false;
        }

        /// <summary>Torque over a unit inertia scaled by the mass (the stand-in keeps no inertia tensor).</summary>
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 dw = Change(torque, mode);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) dw.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) dw.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) dw.z = 0f;
            angularVelocity = angularVelocityField + dw;
            sleeping = false;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForceAtPosition(force, position, ForceMode.Force);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            // The lever arm is taken from the transform position; Unity measures it from the
            // body's world centre of mass.
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        /// <summary>Pushes away from the explosion (its centre lowered by upwardsModifier), weaker with distance, nothing beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
            => AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
                                      float upwardsModifier, ForceMode mode)
        {
            Vector3 center = transform.position;
            float dist = Vector3.Distance(center, explosionPosition);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = center - from;
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: return f / m;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * (Time.fixedDeltaTime / m);
            }
        }
    }
}
