/*
 * Family model read from JSON: name, id, a member list and a separate member count read through
 * NullableIntegerConverter, plus a thumbnail URI set after loading. It raises no change
 * notifications, and equality uses Id within one runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Families.Core.Converters;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Family : IEntity
    {
        private readonly List<Member> _members;

        [JsonConstructor]
        public Family(string name, int id, IEnumerable<Member> members, int membersCount)
        {
            Name = name;
            Id = id;
            MembersCount = membersCount;
            // Members are copied into a new list, and null becomes an empty one, so Members never
            // yields null.
            _members = members != null ? members.ToList() : new List<Member>();
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        /// <summary>
        /// Stored as read from nbMembers and never derived from Members, so the two values are
        /// independent.
        /// </summary>
        [JsonProperty("nbMembers"), JsonConverter(typeof(NullableIntegerConverter))]
        public int MembersCount { get; private set; }

        [JsonProperty("members")]
        public IEnumerable<Member> Members
        {
            get { return _members; }
        }

        public Uri ThumbnailUri { get; private set; }

        public void SetThumbnailUrl(Uri thumbnailUri)
        {
            ThumbnailUri = thumbnailUri;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match, so a FamilyAlbum or FamilyShare never equals a plain
            // Family with the same Id.
            if (obj.GetType() != GetType())
                return false;
            return Equals((Family) obj);
        }

        protected bool Equals(Family other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
