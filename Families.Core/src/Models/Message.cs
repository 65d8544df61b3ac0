/*
 * Read-only pair of an id and a string value, read from the JSON keys id and value.
 */
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Message
    {
        [JsonConstructor]
        public Message(int id, string value)
        {
            Id = id;
            Value = value;
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("value")]
        public string Value { get; private set; }
    }
}
