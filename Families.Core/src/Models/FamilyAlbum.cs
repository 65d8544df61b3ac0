/*
 * Family entry that adds whether the album is already shared with it, read from the JSON key
 * albumAlreadyShared.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class FamilyAlbum : Family
    {
        public FamilyAlbum(string name, int id, IEnumerable<Member> members, bool alreadyShared, int membersCount)
            : base(name, id, members, membersCount)
        {
            AlreadyShared = alreadyShared;
        }

        [JsonProperty("albumAlreadyShared")]
        public bool AlreadyShared { get; private set; }
    }
}
