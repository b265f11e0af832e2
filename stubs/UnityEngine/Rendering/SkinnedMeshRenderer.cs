// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): mesh, bones and blend-shape weights held; baking copies the mesh.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        private Bounds? m_LocalBounds;

        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];

        public Bounds localBounds
        {
            get { return m_LocalBounds ?? (sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero)); }
            set { m_LocalBounds = value; }
        }

        internal override Bounds? LocalBounds()
        {
            if (m_LocalBounds != null || sharedMesh != null) return localBounds;
            return null;
        }

        /// <summary>
        /// The weight is only stored here and moves no vertices, unlike Unity, where blend-shape
        /// weights deform both the drawn mesh and the one BakeMesh produces.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            m_Weights[index] = value;
        }

        // No skinning is computed: the baked mesh is the shared mesh's data as it stands.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null || sharedMesh == null) return;
            mesh.Clear();
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.uv2 = sharedMesh.uv2;
            mesh.colors = sharedMesh.colors;
            mesh.subMeshCount = sharedMesh.subMeshCount;
            for (int i = 0; i < sharedMesh.subMeshCount; i++) mesh.SetTriangles(sharedMesh.GetTriangles(i), i);
            mesh.bounds = sharedMesh.bounds;
        }
    }
}
