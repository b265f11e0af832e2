// Stand-in for UnityEngine.RectOffset (Unity engine): edge offsets (padding, margins) for rectangles.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public class RectOffset
    {
        [JsonProperty("left")] int m_Left;
        [JsonProperty("right")] int m_Right;
        [JsonProperty("top")] int m_Top;
        [JsonProperty("bottom")] int m_Bottom;

        /// <summary>
        /// Only the empty constructor exists here; Unity also has one taking left, right, top and
        /// bottom, and horizontal and vertical sums.
        /// </summary>
        public RectOffset() { }

        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }

        public override string ToString() => string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom);
    }
}
