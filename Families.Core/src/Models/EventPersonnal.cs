/*
 * Event created by a member, adding the owning Member read from the JSON owner key; all else,
 * including equality by Id, comes from Event.
 */
using System;
using System.Collections.Generic;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class EventPersonnal : Event
    {
        [JsonConstructor]
        public EventPersonnal(int id, int count, string name, IEnumerable<Picture> pictures, DateTime date, bool canInvite, List<Album> albums, bool isMine, Member owner, string invitationCode)
            : base(id, count, name, pictures, date, canInvite, albums, isMine, invitationCode)
        {
            Owner = owner;
        }

        [JsonProperty("owner")]
        public Member Owner { get; }
    }
}
