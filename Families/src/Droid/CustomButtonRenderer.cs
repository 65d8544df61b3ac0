/*
 * An Android renderer for CustomButton. When the element is attached, it sets gravity from
 * TextAlignment, allows up to five lines and replaces the default drawable with a flat background
 * color. It then shrinks the font from 16 in 0.5 steps until the laid-out text height fits within
 * 90% of MaximumHeight, or the size reaches 6. GetTextHeight measures the text with a
 * StaticLayout, and OnElementPropertyChanged keeps the background color in step later.
 */
using System;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Families.CustomButton), typeof(Families.Droid.CustomButtonRenderer))]

namespace Families.Droid {
	public class CustomButtonRenderer : MR.Gestures.Android.Renderers.ButtonRenderer {
		public CustomButtonRenderer(Context context) : base(context) {}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e) {
			base.OnElementChanged(e);
			if (Control == null || base.Element == null) {
				return;
			}
			CustomButton c = base.Element as CustomButton;

			var gravity = Android.Views.GravityFlags.CenterVertical;
			if (c.TextAlignment == TextAlignment.Center) {
				gravity = gravity | Android.Views.GravityFlags.CenterHorizontal;
			} else {
				gravity = gravity | Android.Views.GravityFlags.Start;
			}

			Control.Gravity = gravity;
			Control.SetMaxLines(5);
			// Clearing the default drawable leaves the solid color set next as the only
			// background.
			Control.Background = null;
			Control.SetBackgroundColor(base.Element.BackgroundColor.ToAndroid());

			// For example, MaximumHeight 100 gives 90, so the loop keeps shrinking while the text
			// is 84 or taller.
			double width = c.MaximumWidth * 0.9;
			double height = c.MaximumHeight * 0.9;

			Control.SetPadding(3, 3, 3, 3);

			string text = Control.Text;
			if (text == null) {
				return;
			}

			float fontSize = 16f;
		
			Java.Lang.String cs = new Java.Lang.String(text);
			int textHeight = GetTextHeight(cs, Control.Paint, (int)width-6, fontSize);
			// From 16 down to the floor of 6 the loop makes at most 20 steps, clamping with
			// Math.Max so the size never drops below 6.
			while (textHeight >= height-6 && fontSize > 6) {
				fontSize = Math.Max(fontSize-0.5f, 6);
				textHeight = GetTextHeight(cs, Control.Paint, (int)width, fontSize);
			}
			// The applied size is 0.5 below the last measured one, e.g. a loop ending at 14 sets
			// 13.5.
			Control.SetTextSize(Android.Util.ComplexUnitType.Dip, fontSize-0.5f);
		}

		/// <summary>
		/// OnElementChanged applies the color only once, so later BackgroundColor changes are
		/// copied here.
		/// </summary>
		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == "BackgroundColor") {
				Control.SetBackgroundColor(base.Element.BackgroundColor.ToAndroid());
			}
		}

		/// <summary>
		/// Sets TextSize on the paint it is given, so Control.Paint keeps the last tried size until
		/// SetTextSize replaces it. StaticLayout.Builder is used on API 23 and later, and the older
		/// constructor below that.
		/// </summary>
		private int GetTextHeight(Java.Lang.ICharSequence source, Android.Text.TextPaint paint, int width, float textSize) {
			paint.TextSize = textSize;
			Android.Text.StaticLayout l;
			if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23) {
				l = Android.Text.StaticLayout.Builder.Obtain(source, 0, source.Length(), paint, width).Build();
			} else {
				l = new Android.Text.StaticLayout(source, paint, width, Android.Text.Layout.Alignment.AlignNormal, 1, 0, false);
			}
			l.Draw(new Android.Graphics.Canvas());
			return l.Height;
		}
	}
}
