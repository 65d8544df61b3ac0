/*
 * Dialog payload that carries one scanned QR code, fixed at construction, next to the Result flag
 * it inherits.
 */
using Families.Core.Models;
using Families.Plugins.BarCodeScanner.Models;

namespace Families.Core.Dialogs
{
    public class QrCodePayload : DialogPayload
    {
        public QrCodePayload(QrCode qrCode)
        {
            QrCode = qrCode;
        }

        public QrCode QrCode { get; }
    }
}
