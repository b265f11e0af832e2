using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace LanleTix {
    /// <summary>
    /// Small helpers used across the game, mostly as extension methods.
    /// </summary>
    public static class Extensions {
        #region Type and null checks

        /// <summary>
        /// True for null and for a destroyed Unity object, also when it is seen through an
        /// interface (where == would not use Unity's null check).
        /// </summary>
        public static bool IsNull(this object obj) {
            if (obj == null) {
                return true;
            }

            var unityObject = obj as UnityEngine.Object;
            if ((object)unityObject != null) {
                // Unity's == also counts a destroyed object as null.
                return unityObject == null;
            }

            return false;
        }

        public static bool Is<T>(this object obj) {
            return obj is T;
        }

        public static bool IsNot<T>(this object obj) {
            return !(obj is T);
        }

        #endregion

        #region Collections

        /// <summary>
        /// A random element (UnityEngine.Random); default when the sequence is empty.
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source) {
            if (source == null) {
                return default(T);
            }

            var list = source as IList<T> ?? source.ToList();
            if (list.Count == 0) {
                return default(T);
            }

            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// A new list with the same elements.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list) {
            return list == null ? null : new List<T>(list);
        }

        /// <summary>
        /// Deep copy of an object graph: every field is copied, nested objects, arrays and
        /// collections are copied too, while Unity objects (assets, scene objects), types and
        /// delegates stay shared. Fields marked NonSerialized get their default value.
        /// </summary>
        public static T CopyObject<T>(this T source) {
            return (T)DeepCopy(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        static object DeepCopy(object source, Dictionary<object, object> copies) {
            if (source == null) {
                return null;
            }

            var type = source.GetType();
            if (type.IsPrimitive || type.IsEnum || source is string || source is decimal
                || source is UnityEngine.Object || source is Type || source is MemberInfo || source is Delegate) {
                return source;
            }

            object copy;
            if (copies.TryGetValue(source, out copy)) {
                return copy;
            }

            var array = source as Array;
            if (array != null) {
                var arrayCopy = (Array)array.Clone();
                copies[source] = arrayCopy;
                var elementType = type.GetElementType();
                if (!elementType.IsPrimitive && !elementType.IsEnum) {
                    var indices = new int[array.Rank];
                    CopyArrayElements(array, arrayCopy, 0, indices, copies);
                }

                return arrayCopy;
            }

            copy = MemberwiseCloneMethod.Invoke(source, null);
            if (!type.IsValueType) {
                copies[source] = copy;
            }

            for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false)) {
                        field.SetValue(copy, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                    else if (!field.FieldType.IsPrimitive && !field.FieldType.IsEnum) {
                        field.SetValue(copy, DeepCopy(field.GetValue(source), copies));
                    }
                }
            }

            return copy;
        }

        static void CopyArrayElements(Array source, Array target, int dimension, int[] indices, Dictionary<object, object> copies) {
            int lower = source.GetLowerBound(dimension);
            int upper = source.GetUpperBound(dimension);
            for (int i = lower; i <= upper; i++) {
                indices[dimension] = i;
                if (dimension + 1 < source.Rank) {
                    CopyArrayElements(source, target, dimension + 1, indices, copies);
                }
                else {
                    target.SetValue(DeepCopy(source.GetValue(indices), copies), indices);
                }
            }
        }

        static readonly MethodInfo MemberwiseCloneMethod =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        #endregion

        #region Numbers and vectors

        public static Vector3 Abs(this Vector3 v) {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        /// <summary>
        /// The value with one bit set or cleared.
        /// </summary>
        public static int SetBitToInt(this int value, int bit, bool set) {
            return Utils.SetBitToInt(value, bit, set);
        }

        #endregion

        #region Strings

        /// <summary>
        /// The text cut to at most maxLength characters.
        /// </summary>
        public static string Truncate(this string text, int maxLength) {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength) {
                return text;
            }

            return text.Substring(0, maxLength);
        }

        /// <summary>
        /// Capitalises each word, e.g. "polish" gives "Polish".
        /// </summary>
        public static string ToTitleCase(this string text) {
            if (string.IsNullOrEmpty(text)) {
                return text;
            }

            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant());
        }

        /// <summary>
        /// Formats the text with args; when that fails (bad placeholders, too few args) result is
        /// the text unchanged and false is returned.
        /// </summary>
        public static bool TryFormat(this string format, out string result, params object[] args) {
            result = format;
            if (format == null || args == null) {
                return false;
            }

            try {
                result = string.Format(format, args);
                return true;
            }
            catch (FormatException) {
                result = format;
                return false;
            }
        }

        /// <summary>
        /// Wraps the text in a rich-text colour tag; color is a name or "#RRGGBB(AA)".
        /// </summary>
        public static string FormatColor(this string text, string color) {
            if (!string.IsNullOrEmpty(color) && color[0] != '#' && IsHex(color)) {
                color = "#" + color;
            }

            return "<color=" + color + ">" + text + "</color>";
        }

        public static string FormatColor(this string text, Color color) {
            return text.FormatColor("#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a));
        }

        public static string FormatUnderline(this string text) {
            return "<u>" + text + "</u>";
        }

        static bool IsHex(string text) {
            return (text.Length == 6 || text.Length == 8) && text.All(Uri.IsHexDigit);
        }

        static string ToHex(float channel) {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
        }

        #endregion

        #region Unity objects

        /// <summary>
        /// A sprite showing the whole texture, pivot in the centre.
        /// </summary>
        public static Sprite ToSprite(this Texture2D texture) {
            return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public static bool HasComponent<T>(this Component component) {
            return component.GetComponent<T>() != null;
        }

        /// <summary>
        /// The component on the object or, failing that, on its recorded (MovableBackup) or
        /// Transform parents; default when none has it.
        /// </summary>
        public static T TryGetComponent<T>(this GameObject gameObject) {
            return MovableBackup.TryGetComponent<T>(gameObject);
        }

        /// <summary>
        /// Components of the object and its children, following recorded (MovableBackup) children
        /// where there are any.
        /// </summary>
        public static List<T> GetComponentsInChildern<T>(this GameObject gameObject) where T : Component {
            return MovableBackup.GetComponentsInChildern<T>(gameObject);
        }

        /// <summary>
        /// Gives every object of the hierarchy a T (reusing one already there) and passes each to
        /// onEach.
        /// </summary>
        public static void AddComponentRecursive<T>(this GameObject gameObject, Action<T> onEach = null) where T : Component {
            var component = gameObject.GetComponent<T>();
            if (component == null) {
                component = gameObject.AddComponent<T>();
            }

            if (onEach != null) {
                onEach(component);
            }

            foreach (Transform child in gameObject.transform) {
                child.gameObject.AddComponentRecursive(onEach);
            }
        }

        public static void SetLayerRecursive(this GameObject gameObject, int layer) {
            HologramObjectStrategy.SetLayerRecursively(gameObject.transform, layer);
        }

        /// <summary>
        /// Destroys every child at once.
        /// </summary>
        public static void DestroyChildrenImmidiate(this Transform transform) {
            for (int i = transform.childCount - 1; i >= 0; i--) {
                UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// True when transform lies below other along up (its offset from other points against
        /// up).
        /// </summary>
        public static bool IsBelow(this Transform transform, Transform other, Vector3 up) {
            return Vector3.Dot(transform.position - other.position, up) < 0f;
        }

        /// <summary>
        /// Sets isKinematic on a body that may be missing; a body made dynamic again is woken up so
        /// it falls at once.
        /// </summary>
        public static void IsKinematicExtended(this Rigidbody rigidbody, bool isKinematic) {
            if (rigidbody == null) {
                return;
            }

            rigidbody.isKinematic = isKinematic;
            if (!isKinematic) {
                rigidbody.WakeUp();
            }
        }

        /// <summary>
        /// Turns emission on or off, with recursive also on the child particle systems.
        /// </summary>
        public static void EnableEmission(this ParticleSystem particleSystem, bool enable, bool recursive = false) {
            if (particleSystem == null) {
                return;
            }

            var systems = recursive
                ? particleSystem.GetComponentsInChildren<ParticleSystem>(true)
                : new[] { particleSystem };
            foreach (var system in systems) {
                var emission = system.emission;
                emission.enabled = enable;
            }
        }

        #endregion
    }
}
