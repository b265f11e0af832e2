// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; Awake/OnEnable run when it is created or loaded.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // Made with `new` (as a deserializer does) it is a live asset too, as in Unity, and goes with the others on a reset.
        public ScriptableObject()
        {
            Engine.assets.Add(this);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Create(type);
            so.Awaken();
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // Made but not awake yet: loaders fill the fields first, then call Awaken.
        internal static ScriptableObject Create(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal void Awaken()
        {
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }
    }
}
