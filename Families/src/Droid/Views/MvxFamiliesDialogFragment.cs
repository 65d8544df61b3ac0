/*
 * Dialog fragment base that reports back through Config. The view model's CloseDialog stores the
 * result in Config's payload and dismisses the dialog. OnDismiss then passes that payload to
 * Config.OnAction, so Config must be set before dismissal.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Families.Core.ViewModels;
using Families.Droid.Services;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views
{
    class MvxFamiliesDialogFragment<T, TI> : MvxDialogFragment<T> where T : AbstractDialogViewModelbase<TI> where TI : Core.Models.DialogPayload
    {
        public DialogConfiguration<TI> Config { get; set; }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            Config.OnAction.Invoke(Config._payload);
        }

        public void SetViewModel(T vm)
        {
            ViewModel = vm;
            vm.CloseDialog = (result) => 
            {
                Config._payload.Result = result;
                Dismiss();
            };
        }
    }
}
