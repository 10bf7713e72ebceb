// Stand-in of System.Json (see README): the part of its JsonValue the app calls, parsed by System.Text.Json.
using System.Text.Json;

namespace System.Json
{
    /// <summary>
    /// A JSON value; a JSON null is a null reference, as in System.Json.
    /// </summary>
    public abstract class JsonValue
    {
        /// <summary>
        /// Only an object has keys; JsonObject overrides this.
        /// </summary>
        public virtual JsonValue this[string key]
        {
            get { throw new InvalidOperationException("The value is not a JSON object"); }
        }

        public static JsonValue Parse(string jsonString)
        {
            using (var document = JsonDocument.Parse(jsonString))
            {
                return From(document.RootElement);
            }
        }

        internal static JsonValue From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object: return new JsonObject(element);
                case JsonValueKind.Array: return new JsonArray(element);
                case JsonValueKind.Null: return null;
                default: return new JsonPrimitive(element.Clone());
            }
        }

        private static JsonElement Element(JsonValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            var primitive = value as JsonPrimitive;
            if (primitive == null)
                throw new InvalidCastException("The value is not a JSON primitive");

            return primitive.Element;
        }

        public static implicit operator int(JsonValue value)
        {
            return Element(value).GetInt32();
        }

        public static implicit operator byte(JsonValue value)
        {
            return Element(value).GetByte();
        }

        public static implicit operator bool(JsonValue value)
        {
            return Element(value).GetBoolean();
        }

        /// <summary>
        /// A null value gives null; a number or boolean gives its JSON text.
        /// </summary>
        public static implicit operator string(JsonValue value)
        {
            if (value == null)
                return null;

            var element = Element(value);
            return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
        }
    }
}
