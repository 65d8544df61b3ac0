/*
 * Shows the Dropbox sign-in page in a web view and hands every navigation to the manager along
 * with the expected OAuth state. When the manager reports a match, the page keeps the returned
 * access token, cancels that navigation and pops itself.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using WebView = Xamarin.Forms.WebView;

namespace Families
{
    internal class DropboxLoginPage : TrackedContentPage
    {
        private DropboxManager _manager;
        private string _oAuthState;

        public string AccessToken { get; private set; }

        public DropboxLoginPage(DropboxManager manager, string oAuthState, Uri uri)
        {
            _manager = manager;
            _oAuthState = oAuthState;
            Title = "Sign in to Dropbox";
            var browser = new WebView
            {
                Source = uri.ToString(),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            browser.Navigating += async (s, e) =>
            {
                if (_manager.OnBrowserNavigating(new Uri(e.Url), _oAuthState, out string accessToken))
                {
                    // Set before the pop, so the token can be read once the page closes; it stays
                    // null if sign-in never completes.
                    AccessToken = accessToken;
                    e.Cancel = true;
                    await Navigation.PopAsync();
                }
            };
            Content = new StackLayout { Children = { browser } };
        }
    }
}
