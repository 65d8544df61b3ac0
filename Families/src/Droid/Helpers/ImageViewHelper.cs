/*
 * Extension that empties an ImageView: it keeps the current drawable, clears both the drawable and
 * the bitmap, then disposes the old drawable and, if asked, the view itself.
 */
using Android.Graphics.Drawables;
using Android.Widget;

namespace Families.Droid.Helpers
{
    public static class ImageViewHelper
    {
        public static void Clear(this ImageView imageView, bool destroy = false)
        {
            var bitmapDrawableToDispose = imageView.Drawable;

            imageView.SetImageDrawable(null);
            imageView.SetImageBitmap(null);

            bitmapDrawableToDispose?.Dispose();
            if (destroy)
            {
                imageView.Dispose();
            }
        }
    }
}
