/*
 * Provides a single T that is created on demand and survives scene loads. If no instance exists,
 * Me builds a new GameObject named after T, and Awake marks the object's topmost parent
 * DontDestroyOnLoad. A later duplicate destroys its whole GameObject at once. Init runs when the
 * slot is claimed, and SingletonClose runs when the kept instance is destroyed.
 */
using UnityEngine;

namespace LanleTix {
    public abstract class AutoSingleton<T> : MonoBehaviour where T : Component {
        protected static T me;

        /// <summary>
        /// Accsess to global prefab variables
        /// </summary>
        public static T Me {
            get {
                // A destroyed instance compares equal to null here, so after destruction the next
                // access builds a fresh object.
                if (AutoSingleton<T>.me == null) {
                    AutoSingleton<T>.me = new GameObject(typeof(T).Name)
                        .AddComponent<T>();
                }

                return AutoSingleton<T>.me;
            }
        }

        /// <summary>
        /// Mechnizm powiązujący element z obecnej sceny lub z DontDestoyOnLoad
        /// </summary>
        void Awake() {
            if (AutoSingleton<T>.me != null) {
                // DestroyImmediate removes the duplicate's whole GameObject, including its other
                // components, before anything else can use it.
                DestroyImmediate(gameObject);
                return;
            }

            AutoSingleton<T>.me = this.GetComponent<T>();

            var root = this.transform;
            // Climbs to the root because DontDestroyOnLoad applies only to root objects, so the
            // whole hierarchy is kept.
            while (root.parent != null) {
                root = root.parent;
            }

            DontDestroyOnLoad(root.gameObject);

            Init();
        }

        protected virtual void Init() { }
        protected virtual void SingletonClose() { }

        private void OnDestroy() {
            // The slot is not cleared here; Me's null check still treats the destroyed object as
            // missing.
            if (this == AutoSingleton<T>.me) {
                SingletonClose();
            }
        }
    }
}
