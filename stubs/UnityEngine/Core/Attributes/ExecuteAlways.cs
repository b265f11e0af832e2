// Stand-in for UnityEngine.ExecuteAlways (Unity engine): editor hint, no effect.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlways : Attribute
    {
    }
}
