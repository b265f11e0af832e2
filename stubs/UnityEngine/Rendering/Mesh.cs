// Stand-in for UnityEngine.Mesh (Unity engine): vertex data held as set (arrays are copied in and out, as in Unity).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector2[] m_Uv2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        private BoneWeight[] m_BoneWeights = new BoneWeight[0];
        private Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        private readonly List<string> m_BlendShapes = new List<string>();

        // The filter whose own copy this is (see MeshFilter.mesh); null for shared meshes.
        [System.NonSerialized] internal object m_InstanceOwner;

        public Mesh() { }

        public Bounds bounds { get; set; }
        public int blendShapeCount { get { return m_BlendShapes.Count; } }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = Copy(value); } }

        // All sub-meshes' triangles together.
        public int[] triangles
        {
            get
            {
                var all = new List<int>();
                foreach (var s in m_SubMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                // Indices are not checked here; Unity refuses, with an error, a count that is not
                // a multiple of three or an index past the last vertex.
                m_SubMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_SubMeshes.Count; }
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                while (m_SubMeshes.Count > value && m_SubMeshes.Count > 0) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
            }
        }

        public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // A sub-mesh index past the end grows subMeshCount here, and the indices go unchecked;
            // Unity logs an error in either case and leaves the triangles unchanged.
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }

        public void Clear() { Clear(true); }

        /// <summary>
        /// keepVertexLayout is ignored here; in Unity, false also resets the vertex attribute
        /// layout.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            m_BoneWeights = new BoneWeight[0];
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // A separate mesh with the same data (what a renderer's or filter's own copy starts from).
        internal Mesh Clone()
        {
            var m = new Mesh();
            m.name = name + " Instance";
            m.m_Vertices = m_Vertices;
            m.m_Normals = m_Normals;
            m.m_Tangents = m_Tangents;
            m.m_Uv = m_Uv;
            m.m_Uv2 = m_Uv2;
            m.m_Colors = m_Colors;
            m.m_SubMeshes = new List<int[]>(m_SubMeshes);
            m.m_BoneWeights = m_BoneWeights;
            m.m_Bindposes = m_Bindposes;
            m.m_BlendShapes.AddRange(m_BlendShapes);
            m.bounds = bounds;
            return m;
        }

        private static T[] Copy<T>(T[] source)
        {
            return source == null ? new T[0] : (T[])source.Clone();
        }
    }
}
