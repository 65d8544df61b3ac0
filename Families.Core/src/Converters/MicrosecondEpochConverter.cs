/*
 * Converts between DateTime and a numeric epoch timestamp in JSON, leaving the arithmetic in both
 * directions to DateTimeHelper.
 */
using Families.Core.Helpers;
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace Families.Core.Converters
{
    public class MicrosecondEpochConverter : Newtonsoft.Json.Converters.DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            double secondsSinceEpoch = DateTimeHelper.ConvertDateTimeToTimestamp((DateTime)value);
            // Invariant culture keeps '.' as the decimal separator, and WriteRawValue writes the
            // digits unquoted as a JSON number.
            writer.WriteRawValue(secondsSinceEpoch.ToString(CultureInfo.InvariantCulture));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                // A JSON null gives the type's default value: DateTime.MinValue for DateTime, null
                // for DateTime?.
                return Activator.CreateInstance(objectType);
            }

            // The unboxing cast needs an integer token; a fractional or quoted timestamp throws
            // InvalidCastException.
            return DateTimeHelper.ConvertTimestampToDateTime((long)reader.Value);
        }
    }
}
