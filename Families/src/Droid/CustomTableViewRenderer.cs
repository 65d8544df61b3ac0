/*
 * Replaces the renderer for every Xamarin.Forms TableView so that it supplies a
 * CustomTableViewModelRenderer. That class's constructor passes its arguments to
 * TableViewModelRenderer and overrides nothing.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Families;

[assembly: ExportRenderer(typeof(Xamarin.Forms.TableView), typeof(Families.Droid.CustomTableViewRenderer))]

namespace Families.Droid
{
	public class CustomTableViewRenderer: TableViewRenderer
	{
		public CustomTableViewRenderer(Context context) : base(context) {

		}
		protected override TableViewModelRenderer GetModelRenderer (Android.Widget.ListView listView, TableView view) {
			return new CustomTableViewModelRenderer (Context, listView, view);
		}
	}
	
	public class CustomTableViewModelRenderer : TableViewModelRenderer {

		public CustomTableViewModelRenderer (Context context, Android.Widget.ListView listView, TableView view) : base (context, listView, view) {

		}

	}
}
