// Stand-in for Xamarin.Forms.Forms of Xamarin.Forms.Platform.Android: Init gives the real
// Xamarin.Forms what the Android platform gives it (platform services on the main looper, device
// info from the screen metrics, system resources, the renderers' registration), with nothing drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer for a Forms element type (the platform looks it up in Registrar.Registered).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        internal static Context Context { get; private set; }

        /// <summary>
        /// Makes the calling thread the main one (unless the host already made one), and sets
        /// Device.PlatformServices, Device.Info, the idiom and the system resources; then registers
        /// the renderers exported by the loaded assemblies.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            // Xamarin.Forms on Android prepares no looper here, because Android gives the app's
            // main thread its looper before any activity starts.
            if (Looper.MainLooper == null)
                Looper.PrepareMainLooper();
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(activity.Resources.DisplayMetrics);
            // The idiom is always Phone here, whereas Xamarin.Forms on Android picks Tablet when
            // the screen's smallest width is wide enough.
            Device.SetIdiom(TargetIdiom.Phone);
            // The flow direction is always left to right here, whereas Xamarin.Forms on Android
            // takes it from the layout direction of the activity's configuration.
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private sealed class AndroidDeviceInfo : DeviceInfo
        {
            private readonly global::Android.Util.DisplayMetrics metrics;

            public AndroidDeviceInfo(global::Android.Util.DisplayMetrics metrics)
            {
                this.metrics = metrics;
                CurrentOrientation = metrics.HeightPixels >= metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
            }

            public override Size PixelScreenSize { get { return new Size(metrics.WidthPixels, metrics.HeightPixels); } }
            public override Size ScaledScreenSize { get { return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density); } }
            public override double ScalingFactor { get { return metrics.Density; } }
        }

        /// <summary>No system styles beyond the defaults.</summary>
        internal sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// The dictionary is empty here, whereas Xamarin.Forms on Android fills it with the
            /// device styles, such as the title and body styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
        }

        /// <summary>Animations are off, as with the animator scale set to 0 on a device: they end at once.</summary>
        private sealed class AndroidTicker : Ticker
        {
            public override bool SystemEnabled { get { return false; } }
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        private sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired { get { return !Looper.MainLooper.IsCurrentThread; } }

            /// <summary>
            /// The theme is always Light here, whereas Xamarin.Forms on Android reads it from the
            /// night-mode bits of the UI mode.
            /// </summary>
            public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

            public string RuntimePlatform { get { return Device.Android; } }

            public void BeginInvokeOnMainThread(Action action) { new Handler(Looper.MainLooper).Post(action); }

            public Ticker CreateTicker() { return new AndroidTicker(); }

            public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }

            public string GetHash(string input) { return GetMD5Hash(input); }

            public string GetMD5Hash(string input)
            {
                return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 18;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) { return Color.Default; }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return new HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication() { return new IsolatedStorageFile(Context.FilesDir.AbsolutePath); }

            /// <summary>Hands the URI to another app with a view intent, as Android does.</summary>
            public void OpenUriAction(Uri uri)
            {
                Context.StartActivity(new Intent(Intent.ActionView) { Data = global::Android.Net.Uri.Parse(uri.ToString()) });
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var handler = new Handler(Looper.MainLooper);
                Action tick = null;
                tick = () =>
                {
                    if (callback())
                        handler.PostDelayed(tick, (long)interval.TotalMilliseconds);
                };
                handler.PostDelayed(tick, (long)interval.TotalMilliseconds);
            }

            public void QuitApplication() { Console.WriteLine("[quit]"); }

            /// <summary>Nothing is laid out on a screen here.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(Size.Zero);
            }
        }

        /// <summary>The application's store: a folder under its internal storage.</summary>
        private sealed class IsolatedStorageFile : IIsolatedStorageFile
        {
            private readonly string root;

            public IsolatedStorageFile(string filesDir) { root = Path.Combine(filesDir, ".isolated"); }

            private string Full(string path) { return Path.Combine(root, path); }

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
            public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path)))); }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return OpenFileAsync(path, mode, access, FileShare.Read);
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
