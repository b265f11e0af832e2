// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): an older name of a serialized field; prefab JSON and JsonUtility accept it too.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}
