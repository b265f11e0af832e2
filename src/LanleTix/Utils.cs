using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace LanleTix {
    /// <summary>
    /// Static helpers: CRC-32, byte serialisation of save data, scene lookup, angles and bits.
    /// </summary>
    public static class Utils {
        #region CRC

        /// <summary>
        /// CRC-32 (IEEE, reflected polynomial 0xEDB88320) lookup table; filled by InitCrcTable.
        /// </summary>
        public static uint[] CrcTable { get; private set; }

        public static void InitCrcTable() {
            if (CrcTable != null) {
                return;
            }

            var table = new uint[256];
            for (uint n = 0; n < 256; n++) {
                uint c = n;
                for (int k = 0; k < 8; k++) {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            CrcTable = table;
        }

        /// <summary>
        /// CRC-32 of the bytes, e.g. "123456789" gives 0xCBF43926.
        /// </summary>
        public static uint Crc32(byte[] data) {
            InitCrcTable();
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return crc ^ 0xFFFFFFFFu;
        }

        #endregion

        #region Byte serialisation

        /// <summary>
        /// Serialises a save object to bytes: every field (public or not, NonSerialized ones left
        /// out, as for binary serialisation) with the object's type recorded, as UTF-8 JSON.
        /// </summary>
        public static byte[] ObjectToByteArray(object obj) {
            if (obj == null) {
                return null;
            }

            string json = JsonConvert.SerializeObject(obj, typeof(object), ByteSettings);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Reads bytes written by ObjectToByteArray back; the recorded type is created, so a
        /// subclass of T comes back as that subclass.
        /// </summary>
        public static T ByteArrayToObject<T>(byte[] data) {
            if (data == null || data.Length == 0) {
                return default(T);
            }

            string json = Encoding.UTF8.GetString(data);
            return JsonConvert.DeserializeObject<T>(json, ByteSettings);
        }

        static readonly JsonSerializerSettings ByteSettings = new JsonSerializerSettings {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new GameTypesBinder(),
            ContractResolver = new FieldsContractResolver()
        };

        /// <summary>
        /// Lets save data name only the game's own types (of this assembly, not generic); any other
        /// type named in a file is refused before it is created.
        /// </summary>
        public class GameTypesBinder : DefaultSerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                Type type = assemblyName == typeof(Utils).Assembly.GetName().Name ? base.BindToType(assemblyName, typeName) : null;
                if (type == null || type.IsGenericType) {
                    throw new JsonSerializationException("Save data names a type that is not the game's: " + typeName + ", " + assemblyName);
                }

                return type;
            }
        }

        /// <summary>
        /// Serialises an object's fields instead of its public members.
        /// </summary>
        class FieldsContractResolver : DefaultContractResolver {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
                var fields = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType) {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)));
                }

                return fields;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) {
                var properties = base.CreateProperties(type, MemberSerialization.Fields);
                var names = new HashSet<string>();
                foreach (var property in properties) {
                    property.Readable = true;
                    property.Writable = true;
                    // A private field hidden by a same-named one of a subclass keeps its own name.
                    if (!names.Add(property.PropertyName)) {
                        property.PropertyName = property.DeclaringType.Name + "." + property.PropertyName;
                        names.Add(property.PropertyName);
                    }
                }

                return properties;
            }
        }

        #endregion

        #region Scene

        /// <summary>
        /// The first object with this name, active or not; null when there is none.
        /// </summary>
        public static GameObject FindInactive(string name) {
            return Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// World positions of the centres of a capsule's two end spheres.
        /// </summary>
        public static void GetCapsuleColliderPoints(CapsuleCollider capsule, out Vector3 point0, out Vector3 point1) {
            Vector3 axis = capsule.direction == 0 ? Vector3.right : (capsule.direction == 1 ? Vector3.up : Vector3.forward);
            float offset = Mathf.Max(0f, capsule.height * 0.5f - capsule.radius);
            Transform transform = capsule.transform;
            point0 = transform.TransformPoint(capsule.center + axis * offset);
            point1 = transform.TransformPoint(capsule.center - axis * offset);
        }

        #endregion

        #region Angles and bits

        /// <summary>
        /// Clamps an angle in degrees to [min, max], reading it in -180..180 first, so an Euler
        /// angle of 350 counts as -10.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max) {
            angle %= 360f;
            if (angle > 180f) {
                angle -= 360f;
            }
            else if (angle < -180f) {
                angle += 360f;
            }

            return Mathf.Clamp(angle, min, max);
        }

        /// <summary>
        /// Angle in degrees from a to b, positive when turning clockwise seen from above (about
        /// the Y axis).
        /// </summary>
        public static float AngleBetweenVectorsSigned(Vector3 a, Vector3 b) {
            float angle = Vector3.Angle(a, b);
            return Vector3.Cross(a, b).y < 0f ? -angle : angle;
        }

        /// <summary>
        /// The value with bit number bit set (set true) or cleared.
        /// </summary>
        public static int SetBitToInt(int value, int bit, bool set) {
            return set ? value | (1 << bit) : value & ~(1 << bit);
        }

        /// <summary>
        /// "0", "1", ... cached, for building names from small numbers without allocating.
        /// </summary>
        public static readonly string[] IntStrings = Enumerable.Range(0, 256).Select(i => i.ToString()).ToArray();

        #endregion
    }
}
