// Stand-in for ExifLib (ExifLib.Standard): a JPEG's EXIF facts, read through MetadataExtractor.
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    public class JpegInfo
    {
        public bool IsValid { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public string DateTime { get; internal set; }
    }

    public static class ExifReader
    {
        /// <summary>Not a JPEG, or a broken one, gives an info whose IsValid is false.</summary>
        public static JpegInfo ReadJpeg(Stream stream)
        {
            var info = new JpegInfo();
            try
            {
                var directories = JpegMetadataReader.ReadMetadata(stream);
                var jpeg = directories.OfType<JpegDirectory>().FirstOrDefault();
                var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                info.IsValid = jpeg != null;
                info.Width = jpeg?.GetImageWidth() ?? 0;
                info.Height = jpeg?.GetImageHeight() ?? 0;
                // DateTime here holds DateTimeOriginal, while ExifLib fills DateTime from the
                // separate DateTime tag.
                info.DateTime = exif?.GetDescription(ExifDirectoryBase.TagDateTimeOriginal);
            }
            catch (ImageProcessingException)
            {
            }
            catch (IOException)
            {
            }
            return info;
        }
    }
}
