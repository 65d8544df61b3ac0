// Stand-in for the Android part of MR.Gestures: its settings and its button renderer.
namespace MR.Gestures.Android
{
    /// <summary>The stand-in checks no licence: the key is only kept.</summary>
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}

namespace MR.Gestures.Android.Renderers
{
    public class ButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        public ButtonRenderer(global::Android.Content.Context context) : base(context) { }
    }
}
