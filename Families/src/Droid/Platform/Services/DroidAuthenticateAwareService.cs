/*
 * Extends the shared authentication service on Android so that Picasso image downloads carry the
 * current access token. The first initialization installs a process-wide Picasso instance built
 * around one authenticating downloader, and every later sign-in or sign-out updates that
 * downloader's token before the base service runs.
 */
using Families.Core.Models;
using Families.Core.Services.Authentication;
using Families.Droid.Platform.Handlers;
using Square.Picasso;
using System.Threading.Tasks;

namespace Families.Droid.Platform.Services
{
    public class DroidAuthenticateAwareService : AuthenticateAwareService, IAuthenticateAwareService
    {
        /// <summary>
        /// This is static because Picasso's singleton can be set only once per process; a second
        /// SetSingletonInstance throws. The downloader it keeps is the process's too.
        /// </summary>
        private static bool _picassoBuilderAlreadyCalled = false;
        private static PicassoAuthenticateDownloader _picassoAuthenticateDownloader;

        public override Task InitializeAuthentication(ConnectionContext connectionContext)
        {
            if (!_picassoBuilderAlreadyCalled)
            {
                _picassoAuthenticateDownloader = new PicassoAuthenticateDownloader(Android.App.Application.Context);
                Picasso.SetSingletonInstance(new Picasso.Builder(Android.App.Application.Context).Downloader(_picassoAuthenticateDownloader).Build());

                _picassoBuilderAlreadyCalled = true;
            }

            // Runs on every initialization, including the first, so a new sign-in replaces the
            // previous token on the shared downloader.
            _picassoAuthenticateDownloader.SetToken(connectionContext.Token);

            return base.InitializeAuthentication(connectionContext);
        }

        public override Task ClearAuthentication()
        {
            // An empty token rather than null is set on the downloader, and the Picasso instance
            // stays installed. This relies on InitializeAuthentication having run earlier in the
            // process, since that is where the downloader is created.
            _picassoAuthenticateDownloader.SetToken(string.Empty);

            return base.ClearAuthentication();
        }
    }
}
