/*
 * Base for read-only JSON converters that choose a concrete type from the raw object. ReadJson
 * buffers the object into a JObject, lets the subclass Create an instance, then fills it from that
 * JObject; writing throws.
 */
using System;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Families.Core.Converters
{
	internal abstract class JsonCreationConverterBase<T> : JsonConverter
	{
		protected abstract T Create(Type objectType, JObject jObject);

		public override bool CanConvert(Type objectType)
		{
			return typeof(T).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			JObject jObject = JObject.Load(reader);

			var target = Create(objectType, jObject);
			// A new reader over the buffered JObject is needed because JObject.Load has already
			// consumed the original one.
			serializer.Populate(jObject.CreateReader(), target);
			return target;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		protected bool FieldExists(string fieldName, JObject jObject)
		{
			// A key whose value is JSON null still counts as present, because the indexer returns
			// a null-typed token rather than null.
			return jObject[fieldName] != null;
	}
}
}
