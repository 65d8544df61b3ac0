/*
 * Shows a web page with a toolbar below it that holds back, optional home and forward buttons.
 * URLs without a scheme are read from the app's bundled Help asset folder, and the home button
 * loads the app's own help page from there.
 */
using System;
using Xamarin.Forms;
using System.IO;

namespace Families
{
	public class WebPageView : ContentPage
	{
		private WebView webView;
		private StackLayout toolbar;

		public WebPageView(string url, string title)
			: this(url,title,true)
		{
		}

		public WebPageView(string url, string title, bool help)
		{
			Title = title;
			webView = new WebView()
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			if (!url.Contains("://")) // relative path
			{
				webView.Source = GetSource(url);
			}
			else
			{
				webView.Source = url;
			}

			// Sizes the web view to the whole page on each resize.
			SizeChanged += (object sender, EventArgs arg) =>
			{
				webView.HeightRequest = Height;
				webView.WidthRequest = Width;
			};

			toolbar = new StackLayout()
			{
				Padding = new Thickness(20, 0, 20, 0),
				HeightRequest = 50,
				BackgroundColor = Util.ColorFromInt(AppContext.AppSettings.ToolbarColor),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
			};

			// The expanding empty labels share the spare width, so the buttons spread evenly
			// across the toolbar.
			toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand, }); // for spacing

			ToolbarImageButton prev = new ToolbarImageButton("backward");
			prev.IsEnabled = true;
			prev.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
			{
				if (webView.CanGoBack)
				{
					webView.GoBack();
				}
			};
			toolbar.Children.Add(prev);

			toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand, }); // for spacing

			if (help)
			{
				ToolbarImageButton home = new ToolbarImageButton("home");
				home.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
				{
					// An AppName of "Families" loads help_families.htm.
					string path = "help_" + AppContext.AppName.ToLower() + ".htm";
					webView.Source = GetSource(path);
				};
				toolbar.Children.Add(home);
				toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand, }); // for spacing
			}

			StackLayout stack2 = new StackLayout() {Orientation = StackOrientation.Vertical };
			stack2.Children.Add(webView);
			StackLayout layout = stack2;
			// For a url containing ".html" the toolbar is never added, so none of the buttons
			// show; a ".htm" url keeps them.
			if (!url.Contains(".html")) // no toolbar for html files
			{
				ToolbarImageButton next = new ToolbarImageButton("forward");
				next.IsEnabled = true;
				next.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
				{
					if (webView.CanGoForward)
					{
						webView.GoForward();
					}
				};
				toolbar.Children.Add(next);
				toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand, }); // for spacing
				layout.Children.Add(toolbar);
			}

			Content = layout;
		}

		private UrlWebViewSource GetSource(string url)
		{
			string root = "file:///android_asset/Help/";
			// The root ends in a slash, so the name is appended; a name that is itself a rooted
			// path replaces the root.
			string path = Path.Combine(root, url);
			return (new UrlWebViewSource { Url = path});
		}

	}
}
