/*
 * Keeps one live T per type in a static slot: the first instance to wake claims it, and every
 * later instance copies its marked public fields onto the kept one and then destroys its own
 * GameObject. Fields marked SetIfNull fill only empty slots on the kept instance, while ForceSet
 * fields always overwrite them. Init tells subclasses whether they are the kept instance, and
 * OnDestroy frees the slot so a later instance can claim it.
 */
using System.Reflection;
using UnityEngine;

namespace LanleTix {
    public class SetIfNull : System.Attribute { }
    public class ForceSet : System.Attribute { }

    public abstract class AdditiveSingleton<T> : MonoBehaviour where T : Component {
        protected static T me;

        /// <summary>
        /// Accsess to global prefab variables
        /// </summary>
        public static T Me => AdditiveSingleton<T>.me;

        /// <summary>
        /// Mechnizm dodający obecny obiekt z prefaba.
        /// Reszta zdefiniowanych w innach prefabach elementów typu T jest po powiązaniu niszczona.
        /// </summary>
        void Awake() {
            // The first instance to wake takes the slot and is never merged into another.
            if (AdditiveSingleton<T>.me == null) {
                AdditiveSingleton<T>.me = GetComponent<T>();
                Init(true);
            }
            else {
                Init(false);

                // Init(false) runs before any field is copied, so the duplicate can prepare its
                // values first.
                DoAddition();

                Object.Destroy(this.gameObject);
            }
        }

        void DoAddition() {
            // GetFields() with no binding flags returns only public fields, so private marked
            // fields are never copied.
            foreach (FieldInfo info in GetType().GetFields()) {
                if (info.IsDefined(typeof(SetIfNull), false) && IsNull(info.GetValue(me)))
                    info.SetValue(me, info.GetValue(this));
            }

            // This pass runs after the SetIfNull pass, so a field carrying both attributes always
            // ends with this instance's value.
            foreach (FieldInfo info in GetType().GetFields()) {
                if (info.IsDefined(typeof(ForceSet), false))
                    info.SetValue(me, info.GetValue(this));
            }
        }

        bool IsNull(object aRef) {
            // Equals(null) also catches Unity objects that are destroyed but still hold a non-null
            // reference.
            return (aRef == null || (aRef != null && aRef.Equals(null)));
        }

        protected virtual void Init(bool firstInstance) { }

        private void OnDestroy() {
            // Only the kept instance clears the slot; duplicates destroyed in Awake leave it
            // untouched.
            if (this == AdditiveSingleton<T>.me) {
                AdditiveSingleton<T>.me = null;
            }
        }
    }
}
