/*
 * Resizes an activity's content view whenever the visible window area changes, such as when the
 * soft keyboard shows or hides. The static entry point builds an instance that hooks the first
 * child of the content frame to its global layout event. Each layout pass compares the visible
 * height with the last one and, on a change, sets the child's layout height and requests a new
 * layout.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;

namespace Families.Droid
{
	public class AndroidBug5497WorkaroundForXamarinAndroid
	{

		// For more information, see https://code.google.com/p/android/issues/detail?id=5497
		// To use this class, simply invoke assistActivity() on an Activity that already has its content view set.

		private View mChildOfContent;
		/// <summary>
		/// Starts at 0, so the first layout pass resizes the child unless the visible height is
		/// also 0.
		/// </summary>
		private int usableHeightPrevious;
		private FrameLayout.LayoutParams frameLayoutParams;

		public static void assistActivity(Activity activity)
		{
			new AndroidBug5497WorkaroundForXamarinAndroid(activity);
		}

		private AndroidBug5497WorkaroundForXamarinAndroid(Activity activity)
		{
			// The activity's content view must already be set, or the frame has no child and the
			// subscription below fails on null.
			var content = (FrameLayout)activity.FindViewById(Android.Resource.Id.Content);
			mChildOfContent = content.GetChildAt(0);
			mChildOfContent.ViewTreeObserver.GlobalLayout += (sender, e) => possiblyResizeChildOfContent();
			frameLayoutParams = (FrameLayout.LayoutParams)mChildOfContent.LayoutParameters;
		}


		private void possiblyResizeChildOfContent()
		{
			int usableHeightNow = computeUsableHeight();
			if (usableHeightNow != usableHeightPrevious)
			{
				int usableHeightSansKeyboard = mChildOfContent.RootView.Height;
				int heightDifference = usableHeightSansKeyboard - usableHeightNow;
					// This works out to the visible height: a root of 1920 and a visible 1100 give
					// a difference of 820, so the height is 1920 - 820 = 1100.
					frameLayoutParams.Height = usableHeightSansKeyboard - heightDifference;
				mChildOfContent.RequestLayout();
				usableHeightPrevious = usableHeightNow;
			}
		}

		private int computeUsableHeight()
		{
			Rect r = new Rect();
			mChildOfContent.GetWindowVisibleDisplayFrame(r);
			// Below API 21 the visible height is bottom minus top; from 21 on it is Bottom alone,
			// measured from the top of the screen.
			if ((int)Android.OS.Build.VERSION.SdkInt < 21)
			{
				return (r.Bottom - r.Top);
			}
			return r.Bottom;
		}
	}
}
