// Stand-in for UnityEngine.Transform (Unity engine): real hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        // ---- local ----

        public Vector3 localPosition
        {
            get => localPositionField;
            set => localPositionField = value;
        }

        public Quaternion localRotation
        {
            get => localRotationField;
            set => localRotationField = value;
        }

        public Vector3 localScale
        {
            get => localScaleField;
            set => localScaleField = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotationField.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // ---- world ----

        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPositionField, localRotationField, localScaleField);
                return parentField == null ? local : parentField.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        static Vector3 DivideScale(Vector3 v, Vector3 s)
            => new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = localRotationField * Vector3.Scale(localScaleField, position) + localPositionField;
            return parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = parentField == null ? position : parentField.InverseTransformPoint(position);
            return DivideScale(Quaternion.Inverse(localRotationField) * (p - localPositionField), localScaleField);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformVector(Vector3 vector)
        {
            var v = localRotationField * Vector3.Scale(localScaleField, vector);
            return parentField == null ? v : parentField.TransformVector(v);
        }

        // ---- moving ----

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
            => position += relativeTo == Space.World ? translation : TransformDirection(translation);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationField * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentField) return;
            if (parent != null && (parent == this || parent.IsChildOf(this)))
            {
                Debug.LogError("Can't parent a transform to itself or to one of its children.");
                return;
            }
            bool wasActive = gameObjectField.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                localPositionField = parent == null ? wp : parent.InverseTransformPoint(wp);
                localRotationField = parent == null ? wr : Quaternion.Inverse(parent.rotation) * wr;
                localScaleField = parent == null ? ws : DivideScale(ws, parent.lossyScale);
            }
            OnParentChanged();
            if (wasActive != gameObjectField.activeInHierarchy) Lifecycle.RefreshTree(gameObjectField);
        }

        internal virtual void OnParentChanged() { }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentField != null) t = t.parentField;
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            // A transform without a parent is left as it is here, while Unity reorders it among
            // the scene's root objects.
            if (parentField == null) return;
            var list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parentField)
                if (t == parent) return true;
            return false;
        }

        // A child by name or by path of names "a/b/c" (inactive ones too).
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        // AddComponent<RectTransform>() swaps the plain Transform for a RectTransform, as Unity does.
        internal static RectTransform ReplaceWithRect(Transform t)
        {
            var r = new RectTransform
            {
                gameObjectField = t.gameObjectField,
                localPositionField = t.localPositionField,
                localRotationField = t.localRotationField,
                localScaleField = t.localScaleField,
                parentField = t.parentField
            };
            if (t.parentField != null) t.parentField.children[t.parentField.children.IndexOf(t)] = r;
            r.children.AddRange(t.children);
            foreach (var c in r.children) c.parentField = r;
            t.gameObjectField.components[0] = r;
            t.isDestroyed = true;
            return r;
        }
    }
}
