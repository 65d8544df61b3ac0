/*
 * Member entry for sharing that adds the albumAlreadyShared flag; equality still uses Id only, so
 * it equals a plain Member with the same Id.
 */
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class MemberShare : Member
    {
        public MemberShare(string name, int id, Profil profil, string email, string invitationCode, bool isRelative, bool alreadyShared)
            : base(name, id, profil, email, invitationCode, isRelative)
        {
            AlreadyShared = alreadyShared;
        }

        [JsonProperty("albumAlreadyShared")]
        public bool AlreadyShared { get; private set; }
    }
}
