// Stand-in for Splat's Android bitmap mixins (Splat.BitmapMixins): a platform bitmap is an IBitmap holding
// an Android drawable, and back.
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Splat
{
    public static class BitmapMixins
    {
        public static IBitmap FromNative(this Bitmap value, bool copy = false) { return new AndroidBitmap(new BitmapDrawable(value)); }

        public static Drawable ToNative(this IBitmap value) { return ((AndroidBitmap)value).Drawable; }

        private sealed class AndroidBitmap : IBitmap
        {
            public AndroidBitmap(Drawable drawable) { Drawable = drawable; }

            public Drawable Drawable { get; }

            public float Width { get { return Drawable.IntrinsicWidth; } }
            public float Height { get { return Drawable.IntrinsicHeight; } }

            public void Dispose() { Drawable.Dispose(); }
        }
    }
}
