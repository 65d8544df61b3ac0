/*
 * Event owned by a business: the businessId from JSON is kept and also wrapped in a new Business,
 * whose avatar stays unset until SetAvatarUri is called on it.
 */
using System;
using System.Collections.Generic;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class EventBusiness : Event
    {
        [JsonConstructor]
        public EventBusiness(int id, int count, string name, IEnumerable<Picture> pictures, DateTime date, bool canInvite, List<Album> albums, bool isMine, int businessId, string invitationCode)
            : base(id, count, name, pictures, date, canInvite, albums, isMine, invitationCode)
        {
            BusinessId = businessId;
            Business = new Business(BusinessId);
        }

        [JsonProperty("businessId")]
        public int BusinessId { get; }

        public Business Business { get; }
    }
}
