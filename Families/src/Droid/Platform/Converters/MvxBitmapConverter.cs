/*
 * MvvmCross value converter between Splat's IBitmap and an Android Bitmap. Splat's ToNative yields
 * a Drawable, which DrawableToBitmap turns into a Bitmap, and the reverse direction uses
 * FromNative.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Platform.Converters;
using Splat;

namespace Families.Droid.Platform.Converters
{
    internal class MvxBitmapConverter : MvxValueConverter<IBitmap, Bitmap>
    {
        protected override Bitmap Convert(IBitmap value, Type targetType, object parameter, CultureInfo culture)
        {
            return DrawableToBitmap(value.ToNative());
        }

        protected override IBitmap ConvertBack(Bitmap value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.FromNative();
        }

        private Bitmap DrawableToBitmap(Drawable drawable)
        {
            Bitmap bitmap = null;

            // A BitmapDrawable that already holds a bitmap returns that same object, with nothing
            // new drawn.
            if (drawable is BitmapDrawable bitmapDrawable)
            {
                if (bitmapDrawable.Bitmap != null)
                {
                    return bitmapDrawable.Bitmap;
                }
            }

            // Drawables with no intrinsic size, such as a solid color reporting -1, are drawn into
            // a 1 x 1 bitmap.
            if (drawable.IntrinsicWidth <= 0 || drawable.IntrinsicHeight <= 0)
            {
                bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
            }
            else
            {
                bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            }

            var canvas = new Canvas(bitmap);
            // Bounds cover the whole canvas so the drawable fills the bitmap it is drawn into.
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            return bitmap;
        }
    }
}
