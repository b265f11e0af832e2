// Stand-in for UnityEngine.MeshFilter (Unity engine): the shared mesh and its per-object copy.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // First access gives this filter its own copy of the shared mesh (or a new empty mesh); a
        // cloned filter still shares its original's copy until it asks for its own.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || !ReferenceEquals(m_Mesh.m_InstanceOwner, this))
                {
                    m_Mesh = m_Mesh != null ? m_Mesh.Clone() : new Mesh();
                    m_Mesh.m_InstanceOwner = this;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null) value.m_InstanceOwner = this;
            }
        }
    }
}
