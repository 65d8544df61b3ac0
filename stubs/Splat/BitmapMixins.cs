// Stand-in for Splat's Android bitmap mixins (Splat.BitmapMixins): a platform bitmap is an IBitmap holding
// an Android drawable, and back; and its Android bitmap loader, which loads the app's drawables by name.
using System;
using System.Threading.Tasks;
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

    internal sealed class PlatformBitmapLoader : IBitmapLoader
    {
        public Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight)
        {
            var context = Android.App.Application.Context;
            var id = context.Resources.GetIdentifier(source, "drawable", context.PackageName);
            var bitmap = id == 0 ? null : BitmapFactory.DecodeResource(context.Resources, id);
            if (bitmap == null)
                throw new ArgumentException("No drawable " + source + " in the app's resources");
            return Task.FromResult(bitmap.FromNative());
        }
    }
}
