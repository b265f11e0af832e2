// Stand-in for NobleMuffins.MuffinSlicer.Sliceable (Muffin Slicer), the slicing itself: cuts the object in two along a plane; each piece is a clone whose position and scale cover its side of the object's bounds along the local axis nearest the plane's normal. Meshes are placeholders and are not cut. The game's Sliceable derives from this with the component type it hands back.
using System.Collections.Generic;
using UnityEngine;

namespace NobleMuffins.MuffinSlicer
{
    public abstract class SliceableCore<TPiece> : MonoBehaviour where TPiece : Component
    {
        /// <summary>How many cuts made this object: 0 for a whole one, one more than its parent for a piece.</summary>
        public int CutCount;

        /// <summary>The world plane through the point with the normal, in this object's local space (see MuffinSliceCommon).</summary>
        public Vector4 GetPlaneInLocalSpace(Vector3 pointInWorldSpace, Vector3 normalInWorldSpace)
        {
            Vector3 n = normalInWorldSpace.normalized;
            float d = -Vector3.Dot(n, pointInWorldSpace);
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 local = new Vector3(Dot3(m.GetColumn(0), n), Dot3(m.GetColumn(1), n), Dot3(m.GetColumn(2), n));
            float localD = Dot3(m.GetColumn(3), n) + d;
            float length = local.magnitude;
            if (length < 1e-8f) return new Vector4(0f, 0f, 0f, localD);
            return new Vector4(local.x / length, local.y / length, local.z / length, localD / length);
        }

        /// <summary>
        /// Cuts along a local-space plane. Returns the pieces' components, the piece on the normal's side first,
        /// or null when the plane misses the object. With destroyOriginal the object is destroyed and both pieces
        /// are new; otherwise the object itself becomes the first piece and one new clone the second.
        /// </summary>
        public List<TPiece> Slice(Vector4 planeInLocalSpace, bool destroyOriginal = true)
        {
            Vector3 normal = new Vector3(planeInLocalSpace.x, planeInLocalSpace.y, planeInLocalSpace.z);
            if (normal.sqrMagnitude < 1e-12f) return null;
            Bounds bounds = LocalBounds();
            if (!Crosses(bounds, normal, planeInLocalSpace.w)) return null;

            // The cut runs across the axis closest to the normal, where the plane meets that axis through the centre.
            int axis = 0;
            for (int i = 1; i < 3; i++)
                if (Mathf.Abs(normal[i]) > Mathf.Abs(normal[axis])) axis = i;
            Vector3 c = bounds.center;
            float min = bounds.min[axis], max = bounds.max[axis], length = max - min;
            float others = 0f;
            for (int i = 0; i < 3; i++)
                if (i != axis) others += normal[i] * c[i];
            float cut = -(planeInLocalSpace.w + others) / normal[axis];
            cut = Mathf.Clamp(cut, min + 0.05f * length, max - 0.05f * length);

            // Each side is the whole object squeezed along the axis: scale by its share, shifted to where it lay.
            float lowShare = (cut - min) / length, highShare = (max - cut) / length;
            var low = new Piece(axis, lowShare, min * (1f - lowShare));
            var high = new Piece(axis, highShare, cut - highShare * min);
            Piece positive = normal[axis] > 0f ? high : low;
            Piece negative = normal[axis] > 0f ? low : high;

            Vector3 position = transform.localPosition;
            Quaternion rotation = transform.localRotation;
            Vector3 scale = transform.localScale;
            int cuts = CutCount + 1;
            var pieces = new List<GameObject>();

            if (destroyOriginal)
            {
                pieces.Add(CloneAs(positive, position, rotation, scale, cuts));
                pieces.Add(CloneAs(negative, position, rotation, scale, cuts));
                Place(transform, null, position, rotation, scale);
                Destroy(gameObject);
            }
            else
            {
                var other = CloneAs(negative, position, rotation, scale, cuts);
                Place(transform, positive, position, rotation, scale);
                CutCount = cuts;
                pieces.Add(gameObject);
                pieces.Add(other);
            }

            var result = new List<TPiece>();
            foreach (var piece in pieces) result.Add(piece.GetComponent<TPiece>());
            return result;
        }

        sealed class Piece
        {
            public readonly int axis;
            public readonly float share;
            public readonly float shift;

            public Piece(int axis, float share, float shift)
            {
                this.axis = axis;
                this.share = share;
                this.shift = shift;
            }
        }

        GameObject CloneAs(Piece piece, Vector3 position, Quaternion rotation, Vector3 scale, int cuts)
        {
            // The original takes the piece's place while it is cloned, so the clone's Awake already sees its own size.
            Place(transform, piece, position, rotation, scale);
            GameObject clone = Instantiate(gameObject, transform.parent);
            Place(clone.transform, piece, position, rotation, scale);
            var core = clone.GetComponent<SliceableCore<TPiece>>();
            if (core != null) core.CutCount = cuts;
            return clone;
        }

        static void Place(Transform t, Piece piece, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            if (piece == null)
            {
                t.localPosition = position;
                t.localScale = scale;
                t.localRotation = rotation;
                return;
            }
            Vector3 shift = Vector3.zero, squeeze = Vector3.one;
            shift[piece.axis] = piece.shift;
            squeeze[piece.axis] = piece.share;
            t.localRotation = rotation;
            t.localPosition = position + rotation * Vector3.Scale(scale, shift);
            t.localScale = Vector3.Scale(scale, squeeze);
        }

        /// <summary>The object's extent in its own space: its mesh's bounds, else its box collider, else a unit cube.</summary>
        Bounds LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                Bounds b = filter.sharedMesh.bounds;
                if (b.size.x > 0f && b.size.y > 0f && b.size.z > 0f) return b;
            }
            var box = GetComponent<BoxCollider>();
            if (box != null) return new Bounds(box.center, box.size);
            return new Bounds(Vector3.zero, Vector3.one);
        }

        static bool Crosses(Bounds b, Vector3 normal, float d)
        {
            bool above = false, below = false;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
                float s = Vector3.Dot(normal, corner) + d;
                if (s > 1e-6f) above = true;
                if (s < -1e-6f) below = true;
            }
            return above && below;
        }

        static float Dot3(Vector4 v, Vector3 n) => v.x * n.x + v.y * n.y + v.z * n.z;
    }
}
