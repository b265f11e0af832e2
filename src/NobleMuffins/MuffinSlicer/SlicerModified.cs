/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace NobleMuffins.MuffinSlicer
{
    public class SlicerModified : MonoBehaviour { }
}
