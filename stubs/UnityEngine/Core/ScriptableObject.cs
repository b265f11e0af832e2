// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; Awake/OnEnable run when it is created or loaded.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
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
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.assets.Add(so);
            return so;
        }

        internal void Awaken()
        {
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }
    }
}
