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
        public Component GetComponent(string type) => gameObjectField.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObjectField.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => gameObjectField.TryGetComponent(type, out component);
        public Component[] GetComponents(Type type) => gameObjectField.GetComponents(type);
        public T[] GetComponents<T>() => gameObjectField.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObjectField.GetComponents(results);
        public Component GetComponentInChildren(Type type) => gameObjectField.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => gameObjectField.GetComponentInChildren(type, includeInactive);
        public T GetComponentInChildren<T>() => gameObjectField.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type) => gameObjectField.GetComponentsInChildren(type);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => gameObjectField.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectField.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObjectField.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectField.GetComponentsInChildren(includeInactive, results);
        public Component GetComponentInParent(Type type) => gameObjectField.GetComponentInParent(type);
        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => gameObjectField.GetComponentInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type type) => gameObjectField.GetComponentsInParent(type);
        public Component[] GetComponentsInParent(Type type, bool includeInactive) => gameObjectField.GetComponentsInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>() => gameObjectField.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObjectField.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => gameObjectField.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectField.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectField.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectField.SendMessage(methodName, value, options);
    }
}
