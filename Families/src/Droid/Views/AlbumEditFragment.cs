/*
 * Dialog for editing an album's name and date. Both edit texts are bound to AlbumEditViewModel,
 * with the date shown through the DateToLongDate converter. Tapping the date field opens a date
 * picker whose chosen date is written back to the view model.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Families.Core.Models;
using Families.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views
{
    class AlbumEditFragment :
        MvxFamiliesDialogFragment<AlbumEditViewModel, AlbumEdit>,
        DatePickerDialog.IOnDateSetListener
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The binding context must exist before BindingInflate can inflate the layout.
            this.EnsureBindingContextIsSet(inflater);
            var view = this.BindingInflate(Resource.Layout.FragmentAlbumEdit, null);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            var albumNameEditText = view.FindViewById<EditText>(Resource.Id.albumEdit_nameEditText);
            var albumDateEditText = view.FindViewById<EditText>(Resource.Id.albumEdit_dateEditText);

            albumDateEditText.Click += (sender, args) =>
                new DatePickerDialogFragment(Activity, Convert.ToDateTime(albumDateEditText.Text), this).Show(FragmentManager, "album-edit-date");

            var set = this.CreateBindingSet<AlbumEditFragment, AlbumEditViewModel>();
            set.Bind(albumDateEditText).For(v => v.Text).To(vm => vm.Date).WithConversion("DateToLongDate");
            set.Bind(albumNameEditText).For(v => v.Text).To(vm => vm.Name);

            set.Apply();

            return view;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // DatePicker months are zero-based, so a monthOfYear of 0 becomes month 1 (January).
            ViewModel.Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }
    }
}
