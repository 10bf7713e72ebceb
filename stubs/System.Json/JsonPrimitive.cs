// Stand-in of System.Json (see README): a string, number or boolean.
using System.Text.Json;

namespace System.Json
{
    public class JsonPrimitive : JsonValue
    {
        internal JsonPrimitive(JsonElement element)
        {
            Element = element;
        }

        internal JsonElement Element { get; }
    }
}
