// Stand-in for UnityEngine.Ray (Unity engine): origin and unit direction.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Ray
    {
        [JsonProperty("origin")] Vector3 m_Origin;
        [JsonProperty("direction")] Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

        public override string ToString() => ToString("F1");
        public string ToString(string format) =>
            string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_Origin.ToString(format), m_Direction.ToString(format));
    }
}
