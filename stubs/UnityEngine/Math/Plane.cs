// Stand-in for UnityEngine.Plane (Unity engine): plane as unit normal and distance (dot(normal, p) + distance = 0).
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Plane
    {
        [JsonProperty("normal")] Vector3 m_Normal;
        [JsonProperty("distance")] float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = Vector3.Normalize(inNormal);
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
        public float distance { get => m_Distance; set => m_Distance = value; }

        // True when the ray hits the plane in front of its origin; enter is the distance along the ray
        // (0 when parallel, negative when the plane is behind).
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f)) { enter = 0f; return false; }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString() => ToString("F1");
        public string ToString(string format) =>
            string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1})", m_Normal.ToString(format), m_Distance.ToString(format, CultureInfo.InvariantCulture));
    }
}
