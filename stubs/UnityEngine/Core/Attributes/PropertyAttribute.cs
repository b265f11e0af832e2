// Stand-in for UnityEngine.PropertyAttribute (Unity engine): base of inspector drawing attributes, no effect.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        public int order { get; set; }
    }
}
