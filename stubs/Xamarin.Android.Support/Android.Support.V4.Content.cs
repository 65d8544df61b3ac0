// Stand-in for Android.Support.V4.Content of the Android Support library: a file provider giving
// content URIs that the stand-in content resolver opens again (content://AUTHORITY/FULL/PATH).
namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        public static global::Android.Net.Uri GetUriForFile(global::Android.Content.Context context, string authority, Java.IO.File file)
        {
            return global::Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath);
        }
    }
}
