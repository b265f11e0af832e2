// Stand-in for UnityEngine.ExecuteInEditMode (Unity engine): editor hint, no effect.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
