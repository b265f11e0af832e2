// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; component lookups and messages go through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField?.transform;

        public string tag
        {
            get => gameObjectField.tag;
            set => gameObjectField.tag = value;
        }

        public bool CompareTag(string tag) => gameObjectField.CompareTag(tag);

        // Hooks for other stand-ins (colliders, rigidbodies...): called when the component joins a scene
        // object (AddComponent, Instantiate) and when it leaves it (destroy).
        protected internal virtual void OnComponentAdded() { }

        protected internal virtual void OnComponentRemoved() { }

        public Component GetComponent(Type type) => gameObjectField.GetComponent(type);
        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectField.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectField.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObjectField.GetComponentsInParent<T>();
    }
}
