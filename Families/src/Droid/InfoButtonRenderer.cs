/*
 * An Android renderer for InfoButton that keeps the text to one line and places it at the top
 * left. The padding of 3 is set first, then replaced by 0, so the final padding is zero.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Families.InfoButton), typeof(Families.Droid.InfoButtonRenderer))]

namespace Families.Droid {
	public class InfoButtonRenderer : ButtonRenderer {

		public InfoButtonRenderer (Context context) : base (context) {

		}

		protected override void OnElementChanged (ElementChangedEventArgs<Xamarin.Forms.Button> e) {
			base.OnElementChanged (e);
			if (Control != null && Element != null) {
				Control.SetMaxLines(1);
				Control.SetPadding(3, 3, 3, 3);

				var button = base.Control;
				button.Gravity = (Android.Views.GravityFlags.Top | Android.Views.GravityFlags.Left);
				button.SetPadding(0, 0, 0, 0);
			}
		}
	}
}
