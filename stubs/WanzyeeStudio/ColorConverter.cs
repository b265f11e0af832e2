// Stand-in for WanzyeeStudio.Json.ColorConverter (JSON.NET converters): reads and writes UnityEngine.Color for Newtonsoft.Json as {"r":..,"g":..,"b":..,"a":..}; also reads a hex string ("#RRGGBB" or "#RRGGBBAA").
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WanzyeeStudio.Json
{
    public class ColorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Color) || objectType == typeof(Color?);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var c = (Color)value;
            writer.WriteStartObject();
            writer.WritePropertyName("r"); writer.WriteValue(c.r);
            writer.WritePropertyName("g"); writer.WriteValue(c.g);
            writer.WritePropertyName("b"); writer.WriteValue(c.b);
            writer.WritePropertyName("a"); writer.WriteValue(c.a);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return objectType == typeof(Color?) ? (object)null : default(Color);
            if (reader.TokenType == JsonToken.String)
                return FromHex((string)reader.Value);
            var o = JObject.Load(reader);
            return new Color(Part(o, "r", 0f), Part(o, "g", 0f), Part(o, "b", 0f), Part(o, "a", 1f));
        }

        static float Part(JObject o, string name, float fallback)
        {
            var token = o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return token == null || token.Type == JTokenType.Null ? fallback : token.Value<float>();
        }

        static Color FromHex(string text)
        {
            string hex = (text ?? string.Empty).Trim().TrimStart('#');
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                throw new JsonSerializationException("Not a colour: " + text);
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            return new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
        }
    }
}
