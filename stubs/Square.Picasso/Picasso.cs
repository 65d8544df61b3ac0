// Stand-in for Square.Picasso 2 and the OkHttp client type its downloader takes: a request loads an
// http(s) URL through the downloader (OkHttpDownloader fetches it with .NET's HttpClient; a subclass may
// change the URL) and decodes it through the Mono.Android stand-in's BitmapFactory; Get() does so at
// once, Into() in the background, showing the placeholder first and the picture once it is there. A
// request for one of the app's drawables shows that drawable. Nothing is cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;

namespace Square.OkHttp
{
    public class OkHttpClient : Java.Lang.Object
    {
    }
}

namespace Square.Picasso
{
    public interface IDownloader : IJavaObject
    {
        DownloaderResponse Load(Android.Net.Uri uri, int networkPolicy);
    }

    public class DownloaderResponse : Java.Lang.Object
    {
        public DownloaderResponse(Stream stream)
        {
            InputStream = stream;
        }

        public Stream InputStream { get; }
    }

    public class OkHttpDownloader : Java.Lang.Object, IDownloader
    {
        private static readonly HttpClient client = new HttpClient();

        public OkHttpDownloader(Square.OkHttp.OkHttpClient client) { }
        public OkHttpDownloader(Context context) { }
        public OkHttpDownloader(Java.IO.File cacheDir) { }
        public OkHttpDownloader(Java.IO.File cacheDir, long maxSize) { }
        public OkHttpDownloader(Context context, long maxSize) { }
        protected OkHttpDownloader(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>Fetches the URL; a response that is no success throws, as Picasso's ResponseException does.</summary>
        public virtual DownloaderResponse Load(Android.Net.Uri uri, int networkPolicy)
        {
            var response = client.GetAsync(uri.ToString()).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
                throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
            var bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            return new DownloaderResponse(new MemoryStream(bytes));
        }
    }

    public class Picasso : Java.Lang.Object
    {
        private static readonly object gate = new object();
        private static Picasso singleton;
        private readonly Dictionary<ImageView, CancellationTokenSource> pending = new Dictionary<ImageView, CancellationTokenSource>();

        private Picasso(IDownloader downloader) { Downloader = downloader; }

        internal IDownloader Downloader { get; }

        /// <summary>The instance set with SetSingletonInstance, else one made with the default downloader.</summary>
        public static Picasso With(Context context)
        {
            lock (gate)
                return singleton ?? (singleton = new Builder(context).Build());
        }

        /// <summary>Only before the default instance is made or another one set, as in Picasso.</summary>
        public static void SetSingletonInstance(Picasso picasso)
        {
            lock (gate)
            {
                if (singleton != null)
                    throw new InvalidOperationException("Singleton instance already exists.");
                singleton = picasso;
            }
        }

        public RequestCreator Load(string path) { return new RequestCreator(this, path, 0); }

        public RequestCreator Load(int resourceId) { return new RequestCreator(this, null, resourceId); }

        public void CancelRequest(ImageView view)
        {
            lock (pending)
            {
                CancellationTokenSource cancel;
                if (pending.TryGetValue(view, out cancel))
                {
                    cancel.Cancel();
                    pending.Remove(view);
                }
            }
        }

        internal CancellationToken Track(ImageView view)
        {
            CancelRequest(view);
            var cancel = new CancellationTokenSource();
            lock (pending)
                pending[view] = cancel;
            return cancel.Token;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private IDownloader downloader;

            public Builder(Context context) { this.context = context; }

            public Builder Downloader(IDownloader downloader)
            {
                this.downloader = downloader;
                return this;
            }

            public Picasso Build() { return new Picasso(downloader ?? new OkHttpDownloader(context)); }
        }
    }

    public class RequestCreator : Java.Lang.Object
    {
        private readonly Picasso picasso;
        private readonly string path;
        private readonly int resourceId;
        private int placeholder;

        internal RequestCreator(Picasso picasso, string path, int resourceId)
        {
            this.picasso = picasso;
            this.path = path;
            this.resourceId = resourceId;
        }

        /// <summary>Sizing to the view needs a layout; nothing is laid out here, so the picture keeps its size.</summary>
        public RequestCreator Fit() { return this; }

        public RequestCreator CenterCrop() { return this; }

        public RequestCreator Placeholder(int placeholderResId)
        {
            placeholder = placeholderResId;
            return this;
        }

        /// <summary>Downloads and decodes the picture on the calling thread.</summary>
        public Bitmap Get()
        {
            if (path == null)
                throw new NotSupportedException("Only pictures at a URL can be had as a bitmap here");
            var response = picasso.Downloader.Load(Android.Net.Uri.Parse(path), 0);
            using (var stream = response.InputStream)
                return BitmapFactory.DecodeStream(stream) ?? throw new IOException("No picture at " + path);
        }

        /// <summary>Shows the placeholder, then the picture once loaded; a failed load leaves the placeholder.</summary>
        public void Into(ImageView target)
        {
            var cancel = picasso.Track(target);
            if (path == null)
            {
                target.SetImageResource(resourceId);
                return;
            }
            if (placeholder != 0)
                target.SetImageResource(placeholder);
            Task.Run(() =>
            {
                try
                {
                    var bitmap = Get();
                    var activity = target.Context as Android.App.Activity;
                    if (activity != null)
                        activity.RunOnUiThread(() => Show(target, bitmap, cancel));
                    else
                        Show(target, bitmap, cancel);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[picasso] " + path + ": " + e.Message);
                }
            });
        }

        private static void Show(ImageView target, Bitmap bitmap, CancellationToken cancel)
        {
            if (!cancel.IsCancellationRequested)
                target.SetImageBitmap(bitmap);
        }
    }
}
