using System;

namespace Families.Core.Models
{
    /// <summary>
    /// Only the Id comes from the constructor; the avatar stays null until SetAvatarUri is called.
    /// </summary>
    public class Business
    {
        public Business(int id)
        {
            Id = id;
        }

        public int Id { get; }
        public Uri AvatarUri { get; private set; }

        public void SetAvatarUri(Uri avatarUri)
        {
            AvatarUri = avatarUri;
        }
    }
}
