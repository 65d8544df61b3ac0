using System;
using Android.App;
using Android.Content;
using Android.OS;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Families.Droid.Views
{
    /// <summary>
    /// Picks a date, starting from the given one; the listener hears the date picked.
    /// </summary>
    internal class DatePickerDialogFragment : DialogFragment
    {
        private readonly Context _context;
        private readonly DateTime _date;
        private readonly DatePickerDialog.IOnDateSetListener _listener;

        public DatePickerDialogFragment(Context context, DateTime date, DatePickerDialog.IOnDateSetListener listener)
        {
            _context = context;
            _date = date;
            _listener = listener;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The picker counts months from 0.
            return new DatePickerDialog(_context, _listener, _date.Year, _date.Month - 1, _date.Day);
        }
    }
}
