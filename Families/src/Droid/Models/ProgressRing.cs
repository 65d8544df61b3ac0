/*
 * Shows and hides a full-screen progress dialog over one activity, captioned with a localized
 * status text. The caption is resolved on first display from the activity's type and a text key,
 * and then reused.
 */
using System;
using Android.App;
using AndroidHUD;
using Families.Droid.Helpers;
using MvvmCross.Platform;

namespace Families.Droid.Models
{
    internal class ProgressRing
    {
        readonly Activity _activity;
        private readonly string _statusKey;
        /// <summary>
        /// Built on the first Value read, which happens only when the ring is shown, so a ring that
        /// is never shown never does a localization lookup.
        /// </summary>
        private readonly Lazy<string> _status;

        public ProgressRing(Activity activity, string statusKey)
        {
            _activity = activity;
            _statusKey = statusKey;
            _status = new Lazy<string>(() =>
            {
                var type = activity.GetType();
                return LocalizationHelper.GetLocalizedText(type, _statusKey);
            });
        }

        public bool IsVisible
        {
            // Reads AndHUD's shared dialog, which may belong to another activity or another ring.
            get { return AndHUD.Shared.CurrentDialog.IsShowing; }
            set
            {
                if (value)
                {
                    // Uses a black mask behind the dialog and passes -1 as the progress value.
                    AndHUD.Shared.Show(_activity, _status.Value, -1, MaskType.Black);
                }
                else
                {
                    AndHUD.Shared.Dismiss(_activity);
                }
            }
        }
    }
}
