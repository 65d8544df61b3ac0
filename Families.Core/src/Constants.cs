/*
 * Holds the string keys shared across the core project. These are the navigation parameter names
 * passed between view models, including entries for push-notification and deep-link openings, plus
 * a settings key for the token.
 */
namespace Families.Core
{
    internal static class Constants
    {
        internal static class NavigationParameters
        {
            /// <summary>
            /// The string value differs from the constant's name, so any reader of this parameter
            /// must look it up through this constant and not through a literal copied from the
            /// name.
            /// </summary>
            public const string DetailEntityIdentifier = "DetailIdentityIdentifier";
            public const string DetailIsMine = "DetailIsMine";
            public const string SlideShowEntityIdentifier = "SlideShowEntityIdentifier";
            public const string SlideShowSelectedItemIdentifier = "SlideShowSelectedItemIdentifier";
            public const string SlideShowSelectedPage = "SlideShowSelectedPage";
            public const string SlideShowType = "SlideShowType";
            public const string ShareType = "ShareType";
            public const string FamilyName = "FamilyName";
            public const string MemberName = "MemberName";
            public const string ShareToFamilyIdentifier = "ShareToFamilyIdentifier";

            //Push
            public const string PushNotification = "PushNotification";
            public const string AlbumIdentifier = "AlbumIdentifier";
            public const string PictureIdentifier = "PictureIdentifier";

            public const string DeepLink = "DeepLink";
        }

        internal static class Settings
        {
            public const string Token = "Token";
        }
    }
}
