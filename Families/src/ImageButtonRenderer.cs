/*
 * Picks a Xamarin.Forms image handler for each kind of image source and substitutes a 50-unit
 * default for sizes that are zero or negative.
 */
using Families;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;


namespace Families
{
  public class ImageButtonRenderer
  {
    /// <summary>
    /// Returns null for any ImageSource other than the URI, file and stream kinds, so callers must
    /// handle a missing handler.
    /// </summary>
    private static IImageSourceHandler GetHandler(ImageSource source)
    {
      IImageSourceHandler returnValue = null;

      if (source is UriImageSource)
        returnValue = new ImageLoaderSourceHandler();
      else if (source is FileImageSource)
        returnValue = new FileImageSourceHandler();
      else if (source is StreamImageSource)
        returnValue = new StreamImagesourceHandler();

      return returnValue;
    }

    /// <summary>
    /// A requested width of 0 or -1 yields 50, while 120 is kept as is.
    /// </summary>
    private int GetWidth(int requestedWidth)
    {
      return requestedWidth > 0 ? requestedWidth : 50;
    }

    private int GetHeight(int requestedHeight)
    {
      return requestedHeight > 0 ? requestedHeight : 50;
    }
  }
}
