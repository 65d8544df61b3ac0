/*
 * Groups the app's service key strings as compile-time constants, together with ICONCOLOUR, a
 * colour for icons built from red, green and blue byte values.
 */
using Xamarin.Forms;

namespace Families
{
    public static class Constants
    {
		public const string MR_LICENSE_KEY = "YOUR_MR_GESTURES_LICENSE_KEY";

		public const string APPCENTER_IOS_KEY = "YOUR_APPCENTER_IOS_KEY";
		public const string APPCENTER_ANDROID_KEY = "YOUR_APPCENTER_ANDROID_KEY";

#pragma warning disable CA1416 // Validate platform compatibility
		public const string DROPBOX_APP_KEY = "YOUR_DROPBOX_APP_KEY";
		public const string DROPBOX_APP_SECRET = "YOUR_DROPBOX_APP_SECRET";
#pragma warning restore CA1416 // Validate platform compatibility

        /// <summary>
        /// Color cannot be a const, so this is a static field set when the type is initialised.
        /// </summary>
        public static Color ICONCOLOUR = Color.FromRgb(0, 122, 255);
    }

}
