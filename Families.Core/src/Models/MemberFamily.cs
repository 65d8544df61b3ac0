/*
 * Member entry that adds whether the person already belongs to the family, from the JSON key
 * inFamily.
 */
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class MemberFamily : Member
    {
        public MemberFamily(string name, int id, Profil profil, string email, string invitationCode, bool isRelative, bool isInFamily)
            : base(name, id, profil, email, invitationCode, isRelative)
        {
            IsInFamily = isInFamily;
        }

        [JsonProperty("inFamily")]
        public bool IsInFamily { get; private set; }
    }
}
