/*
 * Chooses the concrete Event type while reading JSON: EventBusiness when "businessId" holds a
 * number, EventPersonnal in every other case.
 */
using System;
using Families.Core.Models;
using Newtonsoft.Json.Linq;

namespace Families.Core.Converters
{
	internal class EventJsonCreationConverter : JsonCreationConverterBase<Event>
    {
        protected override Event Create(Type objectType, JObject jObject)
        {
			if(FieldExists("businessId", jObject))
            {
                var businessId = jObject.Value<int?>("businessId");
                // A businessId written as JSON null reads as an empty int?, so {"businessId":
                // null} still yields EventPersonnal.
                if (businessId.HasValue)
                {
					return jObject.ToObject<EventBusiness>();
                }
            }

            return jObject.ToObject<EventPersonnal>();
        }
    }
}
