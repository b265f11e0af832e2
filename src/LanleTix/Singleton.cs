using UnityEngine;

namespace LanleTix {
    /// <summary>
    /// Scene-placed manager with one shared instance that lives across scene loads. The first
    /// instance is kept (its root is not destroyed on load) and runs Init; an instance brought by a
    /// scene loaded later is destroyed and the kept one runs ReInit for that scene instead.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Component {
        /// <summary>
        /// The shared instance as registered, without lookup.
        /// </summary>
        public static T me;

        private bool initialized;

        /// <summary>
        /// The shared instance; before the instance woke up it is looked up in the scene, so a
        /// manager is reachable from other objects' Awake. Null when there is none.
        /// </summary>
        public static T Me {
            get {
                if (me == null) {
                    me = FindObjectOfType<T>();
                }

                return me;
            }
        }

        void Awake() {
            if (me == null || me == this) {
                me = GetComponent<T>();

                if (!initialized) {
                    initialized = true;

                    var root = this.transform;
                    while (root.parent != null) {
                        root = root.parent;
                    }

                    // The whole root hierarchy is kept, as DontDestroyOnLoad needs a root object.
                    DontDestroyOnLoad(root.gameObject);

                    Init();
                }

                return;
            }

            // A copy from a newly loaded scene: the kept instance re-initialises for the new scene
            // and the copy goes away at the end of the frame (not at once, so other managers on
            // the same object still wake up and do the same).
            var kept = me as Singleton<T>;
            if (kept != null) {
                kept.ReInit();
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// One-time set-up of the shared instance, run from its Awake.
        /// </summary>
        protected virtual void Init() { }

        /// <summary>
        /// Set-up for a newly loaded scene, run on the kept instance when the scene's own copy
        /// wakes up.
        /// </summary>
        protected virtual void ReInit() { }

        /// <summary>
        /// Run when the shared instance is destroyed, before it is unregistered.
        /// </summary>
        protected virtual void SingletonClose() { }

        private void OnDestroy() {
            // Compared by reference: the instance is on its way out and may already count as null.
            if ((object)me == (object)this) {
                SingletonClose();
                me = null;
            }
        }
    }
}
