/*
 * Reads a code from a camera photo and draws a QR code as a picture, both through ZXing. Scanning
 * decodes the photo file to an Android bitmap, repacks its pixels as BGRA bytes and decodes them.
 * The generic overload then reads the decoded text as JSON of T, and ScanInvitationCodeAsync is
 * that overload for QrCode. GetBarCodeBitmap runs the other way: from QrCode JSON to pixel bytes
 * to an ARGB bitmap.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.BarCodeScanner.Exceptions;
using Families.Plugins.BarCodeScanner.Models;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Splat;
using ZXing;
using ZXing.Common;

namespace Families.Plugins.BarCodeScanner.Droid
{
    /// <summary>
    /// Android scanner: codes are drawn as QR codes of their JSON, and read from a photo of the camera.
    /// A cancelled photo gives null; a photo with no code, or with a code of another kind, throws
    /// ScannerException.
    /// </summary>
    public class MvxScanService : IMvxScanService
    {
        private const int BarCodeSize = 400;

        public async Task<ScanResult> ScanBarCodeAsync(BarcodeScanningOptions options)
        {
            await CrossMedia.Current.Initialize();
            var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());
            if (photo == null)
            {
                return null;
            }

            // The two usings dispose in reverse order, so when DecodeFile gives null the throw
            // still disposes the photo, whose using was already entered.
            using (photo)
            using (var bitmap = BitmapFactory.DecodeFile(photo.Path) ?? throw new ScannerException())
            {
                var pixels = new int[bitmap.Width * bitmap.Height];
                bitmap.GetPixels(pixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);

                // ARGB colours as the B, G, R, A bytes ZXing reads.
                var bytes = new byte[pixels.Length * 4];
                // Example: pixel 0xFF112233 (A FF, R 11, G 22, B 33) becomes the bytes 33, 22, 11,
                // FF, low byte first.
                for (var i = 0; i < pixels.Length; i++)
                {
                    bytes[i * 4] = (byte)pixels[i];
                    bytes[i * 4 + 1] = (byte)(pixels[i] >> 8);
                    bytes[i * 4 + 2] = (byte)(pixels[i] >> 16);
                    bytes[i * 4 + 3] = (byte)(pixels[i] >> 24);
                }

                // TryHarder makes ZXing spend more time looking for a code anywhere in the image.
                var reader = new BarcodeReaderGeneric { Options = new DecodingOptions { TryHarder = true } };
                var result = reader.Decode(new RGBLuminanceSource(bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
                if (result == null)
                {
                    throw new ScannerException();
                }

                return new ScanResult { Text = result.Text, RawBytes = result.RawBytes, Timestamp = result.Timestamp };
            }
        }

        public async Task<T> ScanBarCodeAsync<T>(BarcodeScanningOptions options)
        {
            // A cancelled photo gives null here, which passes on as default(T) rather than an
            // exception; for a class such as QrCode that is null.
            var result = await ScanBarCodeAsync(options);
            if (result == null)
            {
                return default(T);
            }

            // Text that isn't JSON for T becomes ScannerException, so callers handle one exception
            // type for any unusable scan.
            try
            {
                return JsonConvert.DeserializeObject<T>(result.Text);
            }
            catch (JsonException)
            {
                throw new ScannerException();
            }
        }

        public Task<QrCode> ScanInvitationCodeAsync(BarcodeScanningOptions options)
        {
            return ScanBarCodeAsync<QrCode>(options);
        }

        public IBitmap GetBarCodeBitmap(QrCode qrCode)
        {
            // The QR code is 400 by 400 pixels, with a quiet zone of one module.
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions { Width = BarCodeSize, Height = BarCodeSize, Margin = 1 }
            };
            var pixelData = writer.Write(JsonConvert.SerializeObject(qrCode));

            // B, G, R, A bytes as ARGB colours.
            var colors = new int[pixelData.Width * pixelData.Height];
            // This reverses the scan's packing: the bytes 33, 22, 11, FF at i*4 give the colour
            // 0xFF112233.
            for (var i = 0; i < colors.Length; i++)
            {
                colors[i] = pixelData.Pixels[i * 4 + 3] << 24 | pixelData.Pixels[i * 4 + 2] << 16 | pixelData.Pixels[i * 4 + 1] << 8 | pixelData.Pixels[i * 4];
            }

            // FromNative wraps the Android bitmap as Splat's IBitmap for the portable callers.
            return Bitmap.CreateBitmap(colors, pixelData.Width, pixelData.Height, Bitmap.Config.Argb8888).FromNative();
        }
    }
}
