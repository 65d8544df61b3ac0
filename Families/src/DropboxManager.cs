/*
 * Wraps Dropbox sign-in and client creation. SetupClientAsync reuses an existing client. Otherwise
 * it gets a token through obtainAccessToken, which keeps a saved token or builds an OAuth2
 * token-flow authorize URI and passes it, with a random state value, to whichever login callback
 * is set. OnBrowserNavigating takes a navigated URI and that same state value, and extracts the
 * token from the redirect fragment. Dispose releases the client.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Dropbox.Api;

namespace Families
{
    class DropboxManager : IDisposable
    {
        public string AppName { get; }
        public string AppKey { get; }
        public string AccessToken { get; private set; }
        public string RedirectUri { get; set; } = "db-YOUR-APP-KEY://2/token";
        public DropboxClient Client { get; private set; }

        // For android.
        public Func<Uri, string, Task<string>> LoginAsync { get; set; }
        // For .NET, Java, iOS
        public Func<Uri, string, string> Login { get; set; }

        public DropboxManager(string appName, string appKey, string savedAccessToken)
        {
            AppName = appName;
            AppKey = appKey;
            AccessToken = savedAccessToken;
        }

        /// <summary>
        /// Returns true at once when a client already exists, so repeated calls never sign in
        /// again. False means no token was obtained, and Client stays null.
        /// </summary>
        public async Task<bool> SetupClientAsync()
        {
            if (Client != null)
                return true;
            if (!await obtainAccessToken())
                return false;

            var http = new HttpClient() { Timeout = TimeSpan.FromMinutes(20) };

            var config = new DropboxClientConfig(AppName)
            {
                HttpClient = http
            };
            Client = new DropboxClient(AccessToken, config);
            return true;
        }

        async Task<bool> obtainAccessToken()
        {
            // A saved token given to the constructor skips the interactive login. Only a null,
            // empty or whitespace token triggers it.
            if (!string.IsNullOrWhiteSpace(AccessToken))
                return true;

            // Format "N" gives 32 hex digits without hyphens. The same value goes into the
            // authorize URI and to the login callback, so the redirect's state can be compared
            // with it.
            var oAuth2State = Guid.NewGuid().ToString("N");

            var authorizeUri = DropboxOAuth2Helper.GetAuthorizeUri(OAuthResponseType.Token, AppKey, RedirectUri, state: oAuth2State);

            // LoginAsync wins when both callbacks are set. When neither is set, AccessToken stays
            // blank and the method returns false.
            if (LoginAsync != null)
            {
                AccessToken = await LoginAsync(authorizeUri, oAuth2State);
            }
            else if (Login != null)
            {
                AccessToken = Login(authorizeUri, oAuth2State);
            }

            if (string.IsNullOrWhiteSpace(AccessToken))
                return false;

            return true;
        }

        public virtual bool OnBrowserNavigating(Uri uri, string oAuth2State, out string accessToken)
        {
            accessToken = null;

            // Returns false for any URI that does not start with RedirectUri (compared ignoring
            // case), meaning the browser is still on an intermediate page. Every redirect returns
            // true, even when no token was extracted.
            if (!uri.ToString().StartsWith(RedirectUri, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                var result = DropboxOAuth2Helper.ParseTokenFragment(uri);

                // On a mismatch accessToken stays null, so the caller sees the redirect as
                // finished but gets no token.
                if (oAuth2State != result.State)
                {
                    // The state in the response doesn't match the state in the request.
                    return true;
                }

                accessToken = result.AccessToken;
            }
            catch (ArgumentException)
            {
                // There was an error in the URI passed to ParseTokenFragment
            }

            return true;
        }

        bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeated Dispose calls into no-ops. Client is set to null, so a
            // later SetupClientAsync builds a new client instead of reusing the disposed one.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Client != null)
                    {
                        Client.Dispose();
                        Client = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
