/*
 * Member models read from JSON. Member holds profile data and an avatar URI set after loading that
 * notifies bindings, and AppMember adds a locally kept flag for the tour. Equality and hashing use
 * Id only and accept derived types, so an AppMember and a Member with the same Id compare equal.
 */
using System;
using Families.Core.Converters;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class AppMember : Member
    {
        public AppMember(string name, int id, Profil profil, string email, string invitationCode, bool isRelative) : base(name, id, profil, email, invitationCode, isRelative)
        {
        }

        /// <summary>
        /// Not mapped to JSON; AuthenticationService fills it from the stored Tour preference.
        /// </summary>
        public bool AlreadyTakeTour { get; set; }
    }
    public class Member : MvxNotifyPropertyChanged, IEntity
    {
        private Uri _avatarUri;

        [JsonConstructor]
        public Member(string name, int id, Profil profil, string email, string invitationCode, bool isRelative)
        {
            Name = name;
            Id = id;
            Profil = profil;
            Email = email;
            InvitationCode = invitationCode;
            IsRelative = isRelative;
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("email")]
        public string Email { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("relative")]
        public bool IsRelative { get; private set; }

        [JsonProperty("profile")]
        public Profil Profil { get; private set; }

        [JsonProperty("invitationCode")]
        public string InvitationCode { get; private set; }

        public Uri AvatarUri
        {
            get { return _avatarUri; }
            private set
            {
                _avatarUri = value;
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                base.RaisePropertyChanged("AvatarUri");
            }
        }

        public void SetAvatarUri(Uri avatarUri)
        {
            AvatarUri = avatarUri;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The as-cast lets any Member-derived type match, unlike Album and Family, which need
            // the same runtime type.
            var member = obj as Member;
            return member != null && this.Equals(member);
        }

        protected bool Equals(Member other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
