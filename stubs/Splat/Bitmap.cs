// Stand-in for Splat's bitmap abstraction (IBitmap, BitmapLoader), which the served Splat versions no longer hold.
using System;
using System.Threading.Tasks;

namespace Splat
{
    /// <summary>A platform bitmap, known to the portable code only through its size.</summary>
    public interface IBitmap : IDisposable
    {
        float Width { get; }
        float Height { get; }
    }

    /// <summary>Loads bitmaps; <see cref="BitmapLoader.Current"/> is the platform's loader.</summary>
    public interface IBitmapLoader
    {
        Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight);
    }

    public static class BitmapLoader
    {
        public static IBitmapLoader Current { get; set; } = new PlatformBitmapLoader();
    }
}
