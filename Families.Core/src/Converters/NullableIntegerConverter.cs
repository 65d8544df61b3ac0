/*
 * JSON converter for int that reads null as 0 and parses any other token through its text, so a
 * quoted "42" also works; values are written back as they are.
 */
using Newtonsoft.Json;
using System;

namespace Families.Core.Converters
{
    public class NullableIntegerConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches plain int only, not int?.
            return objectType == typeof(int);
        }

        public override object ReadJson(JsonReader reader, Type objectType,
                                        object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return 0;
            }
            // Int32.Parse throws on fractional or out-of-range text such as "3.5".
            return Int32.Parse(reader.Value.ToString());
        }
    }
}
