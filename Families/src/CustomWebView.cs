/*
 * Derives from WebView without adding any members or behaviour.
 */
using Xamarin.Forms;

namespace Families
{
	public class CustomWebView: WebView
	{
		public CustomWebView()
		{
		}
	}
}
