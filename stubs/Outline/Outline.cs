// Stand-in for cakeslice.Outline (Outline effect): marks a renderer's object as outlined, with the index of the outline colour; nothing is drawn.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        /// <summary>Index of the colour the OutlineEffect draws this outline with.</summary>
        public int color;
    }
}
