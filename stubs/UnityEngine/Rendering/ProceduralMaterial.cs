// Stand-in for UnityEngine.ProceduralMaterial (Unity engine, substance materials): procedural inputs held; rebuilding is instant.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps procedural floats in a dictionary; rebuilding does nothing.
    /// </summary>
    public sealed class ProceduralMaterial : Material
    {
        private readonly Dictionary<string, float> m_Inputs = new Dictionary<string, float>();

        private ProceduralMaterial() { }

        public bool isProcessing { get { return false; } }

        public float GetProceduralFloat(string inputName)
        {
            float v;
            return m_Inputs.TryGetValue(inputName, out v) ? v : 0f;
        }

        public void SetProceduralFloat(string inputName, float value)
        {
            m_Inputs[inputName] = value;
        }

        public void RebuildTextures() { }
        public void RebuildTexturesImmediately() { }
    }
}
