/*
 * An Android renderer for CustomPopupButton that left-aligns its text, adds 10 pixels of top
 * padding only, and fixes the text at 16 dip once the element and native control both exist.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Families.CustomPopupButton), typeof(Families.Droid.CustomPopupButtonRenderer))]

namespace Families.Droid {
	public class CustomPopupButtonRenderer : MR.Gestures.Android.Renderers.ButtonRenderer {
		public CustomPopupButtonRenderer(Context context) : base(context) {
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e) {
			base.OnElementChanged(e);
			if (Control != null && base.Element != null) {
				Control.Gravity = Android.Views.GravityFlags.Left;
				Control.SetPadding(0, 10, 0, 0);
				Control.SetTextSize(Android.Util.ComplexUnitType.Dip, 16f);
			}
		}
	}
}
