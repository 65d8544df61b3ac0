// Stand-in for TK.CustomMap's Android set-up: no Google Maps service is set up here.
namespace TK.CustomMap.Droid
{
    public static class TKGoogleMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}
