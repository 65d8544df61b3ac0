using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Families.CustomEntry), typeof(Families.Droid.CustomEntryRenderer))]

namespace Families.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {

        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                return;
            }
            EditText view = Control as EditText;
            if (view == null)
            {
                return;
            }
            // Text scrolls sideways in one line instead of wrapping.
            view.SetHorizontallyScrolling(true);
            CustomEntry cEntry = Element as CustomEntry;
            // Each test adds one capitalization flag to the InputType the keyboard set, keeping its
            // class. The else-less third test is harmless since the values differ.
            // cEntry is not checked for null, so the renderer must only be used with CustomEntry.
            if (cEntry.Capitalization == CapitalizationType.AllCharacters)
            {
                view.InputType |= Android.Text.InputTypes.TextFlagCapCharacters;
            }
            else if (cEntry.Capitalization == CapitalizationType.Words)
            {
                view.InputType |= Android.Text.InputTypes.TextFlagCapWords;
            }
            if (cEntry.Capitalization == CapitalizationType.Sentences)
            {
                view.InputType |= Android.Text.InputTypes.TextFlagCapSentences;
            }
        }
    }
}
