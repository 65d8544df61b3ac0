/*
 * An Android renderer for CustomEditor that, after the base setup, adds capitalization flags to
 * the EditText input type. ReadOnly clears the input type, and the editor is then switched back to
 * multi-line.
 */
using Android.Content;
using Android.Text;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Families.CustomEditor), typeof(Families.Droid.CustomEditorRenderer))]

namespace Families.Droid {
	public class CustomEditorRenderer : EditorRenderer {
		public CustomEditorRenderer(Context context) : base(context) { }

		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e) {
			base.OnElementChanged(e);

			if (Control == null)
				return;

			var nativeEditText = Control;
			if (nativeEditText == null)
				return;

			// A plain Editor gives null here and keeps only the base renderer setup.
			var customEditor = Element as CustomEditor;
			if (customEditor == null)
				return;
			
			// Capitalization adds its flag to the InputType the keyboard set; ReadOnly is checked last
			// and replaces it, so it wins over any capitalization.
			if (customEditor.Capitalization == CapitalizationType.AllCharacters) {
				nativeEditText.InputType |= InputTypes.TextFlagCapCharacters;
			} else if (customEditor.Capitalization == CapitalizationType.Words) {
				nativeEditText.InputType |= InputTypes.TextFlagCapWords;
			}

			if (customEditor.Capitalization == CapitalizationType.Sentences) {
				nativeEditText.InputType |= InputTypes.TextFlagCapSentences;
			}

			if (customEditor.ReadOnly) {
				nativeEditText.InputType = InputTypes.Null;
			}

			// Called after the InputType changes because assigning InputType on an EditText can
			// switch it to single-line.
			nativeEditText.SetSingleLine (false);
		}
	}
}
