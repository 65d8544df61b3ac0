// Stand-in for the rest of Mono.Android's bitmaps and drawables that the photo app's layer uses:
// bitmaps made from pixels or decoded from streams and files through SkiaSharp (with the decode
// options: bounds only, sample size), canvases drawing on a bitmap, bitmap drawables, a rotation,
// and Android.Media's EXIF reader and media scanner.
using System;
using System.IO;
using Android.Content;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed partial class Bitmap
    {
        public sealed class Config : Java.Lang.Object
        {
            private Config() { }

            public static Config Argb8888 { get; } = new Config();
        }

        /// <summary>A transparent bitmap.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var native = new SKBitmap(width, height);
            native.Erase(SKColors.Transparent);
            return new Bitmap(native);
        }

        /// <summary>A bitmap of the given colours (0xAARRGGBB), row after row.</summary>
        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            var native = new SKBitmap(width, height);
            var pixels = new SKColor[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (SKColor)unchecked((uint)colors[i]);
            native.Pixels = pixels;
            return new Bitmap(native);
        }

        /// <summary>Copies the colours (0xAARRGGBB) of an area into pixels, a row every stride entries.</summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            var all = Native.Pixels;
            for (int row = 0; row < height; row++)
                for (int column = 0; column < width; column++)
                    pixels[offset + row * stride + column] = unchecked((int)(uint)all[(y + row) * Width + x + column]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Native.Dispose();
            base.Dispose(disposing);
        }
    }

    public static partial class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeStream(Stream stream) { return DecodeStream(stream, null, null); }

        /// <summary>Null when the stream holds no image, or when only the bounds are asked for (they go to opts).</summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using (var codec = SKCodec.Create(stream))
            {
                if (codec == null)
                    return null;
                if (opts != null)
                {
                    opts.OutWidth = codec.Info.Width;
                    opts.OutHeight = codec.Info.Height;
                    if (opts.InJustDecodeBounds)
                        return null;
                }
                var native = SKBitmap.Decode(codec);
                if (native == null || opts == null || opts.InSampleSize <= 1)
                    return native == null ? null : new Bitmap(native);
                var scaled = native.Resize(new SKImageInfo(Math.Max(1, native.Width / opts.InSampleSize), Math.Max(1, native.Height / opts.InSampleSize)), new SKSamplingOptions(SKFilterMode.Linear));
                native.Dispose();
                return new Bitmap(scaled);
            }
        }

        /// <summary>The app's drawable ID: Resources/drawable/NAME.png beside the app's assembly.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            return DecodeFile(Path.Combine(Android.Views.AppResources.Folder, "drawable", Android.Views.AppResources.Name("Drawable", id) + ".png"));
        }

        public static Bitmap DecodeFile(string pathName)
        {
            if (!File.Exists(pathName))
                return null;
            using (var stream = File.OpenRead(pathName))
                return DecodeStream(stream);
        }
    }

    public partial class Matrix
    {
        public bool PreRotate(float degrees)
        {
            Native = Native.PreConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public partial class Canvas
    {
        public Canvas() { }

        /// <summary>A canvas that draws on the bitmap.</summary>
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }

        internal Bitmap Bitmap { get; }

        public int Width { get { return Bitmap?.Width ?? 0; } }
        public int Height { get { return Bitmap?.Height ?? 0; } }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class Drawable
    {
        public Rect Bounds { get; } = new Rect();

        /// <summary>-1 for a drawable with no size of its own.</summary>
        public virtual int IntrinsicWidth { get { return -1; } }
        public virtual int IntrinsicHeight { get { return -1; } }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds.Left = left;
            Bounds.Top = top;
            Bounds.Right = right;
            Bounds.Bottom = bottom;
        }

        public virtual void Draw(Canvas canvas) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap) { }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth { get { return Bitmap?.Width ?? -1; } }
        public override int IntrinsicHeight { get { return Bitmap?.Height ?? -1; } }

        /// <summary>Draws the bitmap scaled into the bounds.</summary>
        public override void Draw(Canvas canvas)
        {
            if (Bitmap == null || canvas.Bitmap == null)
                return;
            using (var target = new SKCanvas(canvas.Bitmap.Native))
            using (var image = SKImage.FromBitmap(Bitmap.Native))
                target.DrawImage(image, SKRect.Create(Bounds.Left, Bounds.Top, Bounds.Right - Bounds.Left, Bounds.Bottom - Bounds.Top), new SKSamplingOptions(SKFilterMode.Linear));
        }
    }

    /// <summary>A drawable of the app's resources, known by its id (its picture is not read).</summary>
    public class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId) { ResourceId = resourceId; }

        public int ResourceId { get; }
    }
}

namespace Android.Media
{
    /// <summary>The EXIF tags of a JPEG file. No EXIF reader is part of this stand-in: each tag reads as
    /// absent, so the caller's default comes back.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public ExifInterface(string filename) { }

        public int GetAttributeInt(string tag, int defaultValue) { return defaultValue; }
    }

    /// <summary>The media store reads the shared storage each time it is asked, so a new file needs no
    /// scan: the callback hears at once that each file is scanned.</summary>
    public class MediaScannerConnection : Java.Lang.Object
    {
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var path in paths)
                callback?.OnScanCompleted(path, Android.Net.Uri.FromFile(new Java.IO.File(path)));
        }

        public interface IOnScanCompletedListener : Android.Runtime.IJavaObject
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }
    }
}
