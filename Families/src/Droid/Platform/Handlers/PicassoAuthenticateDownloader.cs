/*
 * Picasso downloader over OkHttp that adds the stored token as an access_token query parameter to
 * each image URL before the base class loads it. The token set through SetToken applies to every
 * later load, and the constructors only forward to OkHttpDownloader.
 */
using Android.Content;
using Android.Net;
using Square.OkHttp;
using Square.Picasso;

namespace Families.Droid.Platform.Handlers
{
    internal class PicassoAuthenticateDownloader : OkHttpDownloader
    {
        private string _token;

        public PicassoAuthenticateDownloader(OkHttpClient p0)
            : base(p0)
        {
        }

        public PicassoAuthenticateDownloader(Context p0)
            : base(p0)
        {
        }

        public PicassoAuthenticateDownloader(Java.IO.File p0)
            : base(p0)
        {
        }

        public PicassoAuthenticateDownloader(Java.IO.File p0, long p1)
            : base(p0, p1)
        {
        }

        public PicassoAuthenticateDownloader(Context p0, long p1)
            : base(p0, p1)
        {
        }

        protected PicassoAuthenticateDownloader(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public void SetToken(string token)
        {
            _token = token;
        }

        public override DownloaderResponse Load(Uri p0, int p1)
        {
            var picassoRequestUrl = p0.ToString();

            // The separator depends on whether the URL already has a question mark, so /a.jpg
            // becomes /a.jpg?access_token=T while /a.jpg?w=2 becomes /a.jpg?w=2&access_token=T.
            // Before SetToken is called the token is null and the parameter is appended with an
            // empty value.
            if (picassoRequestUrl.Contains("?"))
            {
                picassoRequestUrl += "&access_token=" + this._token;
            }
            else
            {
                picassoRequestUrl += "?access_token=" + this._token;
            }

            var finalUri = Uri.Parse(picassoRequestUrl);

            return base.Load(finalUri, p1);
        }
    }
}
