// Stand-in for Xamarin.FormsMaps of Xamarin.Forms.Maps (Android): no map service is set up here.
namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}
