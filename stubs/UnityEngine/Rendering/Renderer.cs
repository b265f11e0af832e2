// Stand-in for UnityEngine.Renderer (Unity engine): materials (shared and per-object copies), bounds from the mesh and transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // A renderer that was given no material draws with a default one of its own.
        private void EnsureMaterial()
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new[] { new Material { name = "Default-Material" } };
            }
        }

        public Material sharedMaterial
        {
            get { EnsureMaterial(); return m_Materials[0]; }
            set
            {
                EnsureMaterial();
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { EnsureMaterial(); return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
            }
        }

        // First access replaces the shared material with this renderer's own copy, as in Unity.
        public Material material
        {
            get
            {
                EnsureMaterial();
                Instance(0);
                return m_Materials[0];
            }
            set
            {
                EnsureMaterial();
                m_Materials[0] = value;
                if (value != null) value.m_InstanceOwner = this;
            }
        }

        public Material[] materials
        {
            get
            {
                EnsureMaterial();
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                foreach (var m in m_Materials)
                    if (m != null) m.m_InstanceOwner = this;
            }
        }

        // A material is this renderer's own once this renderer made (or was given) it; a clone of the
        // renderer still shares it, so its first access makes a copy of its own, as in Unity.
        private void Instance(int i)
        {
            Material m = m_Materials[i];
            if (m == null || ReferenceEquals(m.m_InstanceOwner, this)) return;
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.m_InstanceOwner = this;
            m_Materials[i] = copy;
        }

        // Mesh bounds of this object in its own space; null when it has none (then bounds is a point).
        internal virtual Bounds? LocalBounds()
        {
            var filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return null;
        }

        public Bounds bounds
        {
            get
            {
                Bounds? local = LocalBounds();
                if (local == null) return new Bounds(transform.position, Vector3.zero);
                return ToWorld(transform, local.Value);
            }
        }

        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z));
                Vector3 w = t.TransformPoint(corner);
                if (i == 0) { min = w; max = w; }
                else { min = Vector3.Min(min, w); max = Vector3.Max(max, w); }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
