/*
 * An Android renderer for CustomSearchBar that acts only on later changes of the Keyboard
 * property. Numeric switches the native field to number input; any other keyboard gives text input
 * with each word capitalized.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Provider;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Families;

[assembly: ExportRenderer(typeof(Families.CustomSearchBar), typeof(Families.Droid.CustomSearchBarRenderer))]

namespace Families.Droid {
	public class CustomSearchBarRenderer : SearchBarRenderer {
		public CustomSearchBarRenderer(Android.Content.Context context) : base(context) {
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == "Keyboard") {
				CustomSearchBar c = (CustomSearchBar)Element;
				if (c.Keyboard == Keyboard.Numeric) {
					Control.SetInputType(Android.Text.InputTypes.ClassNumber);
				} else {
					Control.SetInputType(Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapWords);
				}
			}
		}
	}
}
