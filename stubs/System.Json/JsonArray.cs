// Stand-in of System.Json (see README): a JSON array, enumerated as its JsonValue items.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace System.Json
{
    /// <summary>
    /// Offers only enumeration; System.Json's JsonArray is a full IList&lt;JsonValue&gt;.
    /// </summary>
    public class JsonArray : JsonValue, IEnumerable<JsonValue>
    {
        private readonly List<JsonValue> items = new List<JsonValue>();

        internal JsonArray(JsonElement element)
        {
            foreach (var item in element.EnumerateArray())
            {
                items.Add(From(item));
            }
        }

        public IEnumerator<JsonValue> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
