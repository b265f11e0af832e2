// Stand-in for UnityStandardAssets.CinematicEffects.DepthOfField (Cinematic Effects): the depth-of-field camera effect's focus settings, held; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
    public class DepthOfField : MonoBehaviour
    {
        /// <summary>What to keep in focus (null: the focus plane).</summary>
        public Transform focusTransform;
        public float focusPlane = 2f;
        public float focusRange = 2f;
        /// <summary>Blur radius.</summary>
        public float radius = 3f;

        /// <summary>The blur radius under its other name.</summary>
        public float Radious
        {
            get { return radius; }
            set { radius = value; }
        }
    }
}
