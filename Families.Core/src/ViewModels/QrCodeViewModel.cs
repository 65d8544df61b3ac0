/*
 * Shows a dialog whose QR code image is built from the payload's QrCode text by the scan service.
 * The image is generated anew each time the property is read.
 */
using Acr.UserDialogs;
using Families.Core.Dialogs;
using Families.Plugins.BarCodeScanner;
using Families.Plugins.BarCodeScanner.Contract;
using Splat;

namespace Families.Core.ViewModels
{
    public class QrCodeViewModel : AbstractDefaultDialogViewModelBase<QrCodePayload>
    {
        private readonly IMvxScanService _scanService;
        private QrCodePayload _item;

        public QrCodeViewModel(IMvxScanService scanService)
        {
            _scanService = scanService;
        }

        public override QrCodePayload Item
        {
            get { return _item; }
            set
            {
                SetProperty(ref _item, value);
                // QrCode is computed from the item, so bound views must be told it changed
                // whenever a new payload is set.
                RaisePropertyChanged(() => QrCode);
            }
        }

        public IBitmap QrCode { get { return _scanService.GetBarCodeBitmap(_item.QrCode); } }
    }
}
