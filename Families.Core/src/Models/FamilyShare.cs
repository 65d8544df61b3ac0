/*
 * Family entry for sharing with the albumAlreadyShared flag; its constructor takes membersCount
 * before alreadyShared, the reverse of FamilyAlbum.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class FamilyShare : Family
    {
        public FamilyShare(string name, int id, IEnumerable<Member> members, int membersCount, bool alreadyShared)
            : base(name, id, members, membersCount)
        {
            AlreadyShared = alreadyShared;
        }

        [JsonProperty("albumAlreadyShared")]
        public bool AlreadyShared { get; private set; }
    }
}
