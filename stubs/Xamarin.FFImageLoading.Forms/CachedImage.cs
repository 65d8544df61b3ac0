// Stand-in for Xamarin.FFImageLoading.Forms: CachedImage is a Xamarin.Forms Image that keeps the
// loading options the app sets (nothing is decoded or cached: no image is drawn here).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>Gives the key an image is cached under.</summary>
    public interface ICacheKeyFactory
    {
        string GetKey(ImageSource imageSource, object bindingContext);
    }

    public class CachedImage : Image
    {
        public bool BitmapOptimizations { get; set; }
        public ICacheKeyFactory CacheKeyFactory { get; set; }
        public double DownsampleHeight { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public double DownsampleWidth { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}
