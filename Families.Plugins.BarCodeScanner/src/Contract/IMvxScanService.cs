using Families.Plugins.BarCodeScanner.Models;
using Splat;
using System.Threading.Tasks;

namespace Families.Plugins.BarCodeScanner.Contract
{
    public interface IMvxScanService
    {
        /// <summary>
        /// Uses the camera to scan a BarCode
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        Task<ScanResult> ScanBarCodeAsync(BarcodeScanningOptions options);

        /// <summary>
        /// Uses the camera to scan a barcode
        /// </summary>
        /// <param name="options"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        Task<T> ScanBarCodeAsync<T>(BarcodeScanningOptions options);
        
        /// <summary>
        /// Scan an invitation code, which will respond as a typed object for different types
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        Task<QrCode> ScanInvitationCodeAsync(BarcodeScanningOptions options);

        /// <summary>
        /// Generates a bitmap for printing out
        /// </summary>
        /// <param name="qrCode"></param>
        /// <returns></returns>
        IBitmap GetBarCodeBitmap(QrCode qrCode);
    }
}
