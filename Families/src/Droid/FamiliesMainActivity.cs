/*
 * The launcher activity takes all its behavior from MainActivity and runs single-top. It handles
 * screen-size and orientation changes without a restart. Its intent filter accepts view, edit,
 * pick and get-content intents for file URIs with the octet-stream MIME type and a path matching
 * the .sqlite pattern.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Families.Droid {
	[Activity(Label = "Families", Icon = "@drawable/icon", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
			  LaunchMode = LaunchMode.SingleTop)]
	[IntentFilter(new[] {"android.intent.action.VIEW", "android.intent.action.EDIT", "android.intent.action.PICK", "android.intent.action.GET_CONTENT"},
			  Categories = new[] {"android.intent.category.DEFAULT", "android.intent.category.BROWSABLE", "android.intent.category.ALTERNATIVE"},
			  DataScheme = "file", DataMimeType = "application/octet-stream", DataPathPattern = ".*\\\\.sqlite", DataHost = "*")]

	public class FamiliesMainActivity : MainActivity {}
}
