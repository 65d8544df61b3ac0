// Stand-in for AndroidHUD: the progress HUD is not drawn; showing it shows (prints) a dialog holding its
// status, which stays the current dialog until dismissed.
using Android.App;
using Android.Content;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear = 2,
        Black = 3,
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>The HUD's dialog; none until one is shown.</summary>
        public Dialog CurrentDialog { get; private set; }

        /// <summary>A progress below 0 is a spinner with no value.</summary>
        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
        {
            CurrentDialog?.Dismiss();
            CurrentDialog = new HudDialog(status, progress);
            CurrentDialog.Show();
        }

        public void Dismiss(Context context = null) { CurrentDialog?.Dismiss(); }

        private sealed class HudDialog : Dialog
        {
            private readonly string status;
            private readonly int progress;

            public HudDialog(string status, int progress)
            {
                this.status = status;
                this.progress = progress;
            }

            public override string ToString() { return "HUD: " + status + (progress >= 0 ? " " + progress + "%" : ""); }
        }
    }
}
