// Stand-in for the smaller namespaces of Mono.Android the apps touch: Android.Resource ids,
// Android.Preferences, Android.Provider, Android.Runtime, Android.Util and Android.Webkit.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences: DEVICE/data/data/PACKAGE/shared_prefs/PACKAGE_preferences.xml.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            return context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }
    }
}

namespace Android.Provider
{
    public static partial class MediaStore
    {
        public static partial class MediaColumns
        {
            public const string DisplayName = "_display_name";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }
}

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            { "txt", "text/plain" }, { "htm", "text/html" }, { "html", "text/html" }, { "rtf", "application/rtf" },
            { "pdf", "application/pdf" }, { "doc", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "png", "image/png" }, { "gif", "image/gif" },
            { "mp3", "audio/mpeg" }, { "wav", "audio/x-wav" }, { "m4a", "audio/mp4" },
            { "mp4", "video/mp4" }, { "3gp", "video/3gpp" }, { "mov", "video/quicktime" },
        };

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension)
        {
            string type;
            return extension != null && types.TryGetValue(extension, out type) ? type : null;
        }
    }
}
