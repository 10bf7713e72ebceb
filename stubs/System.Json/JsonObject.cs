// Stand-in of System.Json (see README): a JSON object; a missing key throws KeyNotFoundException.
using System.Collections.Generic;
using System.Text.Json;

namespace System.Json
{
    public class JsonObject : JsonValue
    {
        private readonly Dictionary<string, JsonValue> members = new Dictionary<string, JsonValue>();

        internal JsonObject(JsonElement element)
        {
            foreach (var property in element.EnumerateObject())
            {
                members[property.Name] = From(property.Value);
            }
        }

        public override JsonValue this[string key]
        {
            get { return members[key]; }
        }
    }
}
