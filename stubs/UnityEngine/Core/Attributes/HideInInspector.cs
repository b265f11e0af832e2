// Stand-in for UnityEngine.HideInInspector (Unity engine): inspector hint, no effect.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
