/*
 * Shows a QR code dialog that binds the view model's QrCode to the image view through
 * MvxBitmapConverter and binds Item.QrCode.Code to the text view. The fragment inflates its own
 * bound layout and returns that, not the view that the base class builds.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Families.Core.Dialogs;
using Families.Core.ViewModels;
using Families.Droid.Platform.Converters;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views
{
    internal class QrCodeFragment : MvxFamiliesDialogFragment<QrCodeViewModel, QrCodePayload>
    {
        private TextView _qrCodeTextView;
        private ImageView _qrCodeImageView;

        public QrCodeFragment()
        {
            // Keeps this fragment instance when the activity is re-created, for example on
            // rotation; OnCreateView still runs again and rebuilds the views and bindings.
            this.RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The binding context has to exist before BindingInflate can attach the layout's
            // bindings.
            this.EnsureBindingContextIsSet(inflater);
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);
            View qrCodeView = this.BindingInflate(Resource.Layout.fragment_qrcode, null);
            // Android only accepts a window feature request before content is added, so the title
            // bar is removed here, before the returned view becomes the dialog's content.
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            _qrCodeImageView = qrCodeView.FindViewById<ImageView>(Resource.Id.qrCodeImageView);
            _qrCodeTextView = qrCodeView.FindViewById<TextView>(Resource.Id.qrCodeTextView);
            var set = this.CreateBindingSet<QrCodeFragment, QrCodeViewModel>();
            set.Bind(_qrCodeImageView).For("Bitmap").To(vm => vm.QrCode).WithConversion<MvxBitmapConverter>(null);
            set.Bind(_qrCodeTextView).For(v => v.Text).To(vm => vm.Item.QrCode.Code);
            set.Apply();
            return qrCodeView;
        }
    }
}
