// The photo app started as Android starts it, against the server stand-in: the app's FamiliesApplication,
// its Setup and its launcher activity on a new device (a temporary folder), then the core App's start,
// shown by the text presenter that the tests drive with typed commands.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Families.Core.Services;
using Families.Core.Services.Authentication;
using Families.Core.Services.Storage;
using Families.Droid;
using Families.Droid.Views;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.BarCodeScanner.Models;
using FamiliesApi;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Plugin.Media;
using Splat;
using Xunit;
using Path = System.IO.Path;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FamiliesPhotos.Tests
{
    public sealed class PhotoApp : IAsyncDisposable
    {
        /// <summary>A picture's bytes, as a device or the server keeps them.</summary>
        public static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 };
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private static readonly Lazy<Task<FamiliesApiServer>> SharedServer = new Lazy<Task<FamiliesApiServer>>(() => FamiliesApiServer.StartAsync());

        public FamiliesApiServer Server { get; private set; }
        public Store Store => Server.Store;
        public MvxTextPresenter Screen { get; private set; }
        /// <summary>The device's folder.</summary>
        public string Device { get; private set; }

        /// <summary>Starts the app on <paramref name="device"/> (a new one when null), from the launcher or, as
        /// Android opens a <paramref name="link"/>, from DeepLinkView, and waits for its first screen.</summary>
        public static async Task<PhotoApp> StartAsync(string device = null, string link = null)
        {
            var app = new PhotoApp { Server = await SharedServer.Value, Device = device ?? Directory.CreateTempSubdirectory("families-photos-").FullName };
            Application.DeviceFolder = app.Device;
            OauthServiceBase.ApiRoot = app.Server.Address;
            UserDialogs.Toasts.Clear();
            var application = new FamiliesApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            // The launcher initializes a setup only when the process has none: each start here brings its own, which it then takes.
            new Setup(application).Initialize();
            var launched = link == null ? new SplashScreen() : (Activity)new DeepLinkView { Intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)) };
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(launched, null);
            instrumentation.CallActivityOnResume(launched);
            app.Screen = (MvxTextPresenter)Mvx.Resolve<IMvxViewPresenter>();
            await app.Until(() => app.Screen.Top != null);
            await app.Settle("the start");
            return app;
        }

        /// <summary>Starts on a new device and registers <paramref name="name"/> from the Login screen: Home shows.</summary>
        public static async Task<(PhotoApp App, Member Me)> SignedInAsync(string name)
        {
            var app = await StartAsync();
            var email = $"{name}.{Guid.NewGuid():N}@example.org";
            await app.Do($"set Email {email}", "set Password secret", $"set UserName {name}", "run Register");
            var home = app.Top<Families.Core.ViewModels.HomeViewModel>();
            // Home loads the user once it shows; after that nothing is under way.
            await app.Until(() => home.CurrentUser != null);
            return (app, app.Store.Members.Single(m => m.Email == email));
        }

        /// <summary>Another account, made on the server, already a relative of <paramref name="of"/> when given.</summary>
        public Member Other(string name, Member of = null)
        {
            var other = Store.Register($"{name}.{Guid.NewGuid():N}@example.org", name, "secret", "secret");
            if (of != null)
                Store.InviteByCode(of, other.InvitationCode);
            return other;
        }

        /// <summary>Leaves a photo in the device's camera folder, where its library lists it from.</summary>
        public void PhotoInLibrary(string name)
        {
            var camera = Directory.CreateDirectory(Path.Combine(Device, "sdcard", "DCIM", "Camera"));
            File.WriteAllBytes(Path.Combine(camera.FullName, name), Jpeg);
        }

        /// <summary>Holds the code, drawn by the bar-code plug-in, in front of the device's camera: the next photo shows it.</summary>
        public void CodeBeforeTheCamera(QrCode code)
        {
            var photo = Path.Combine(Device, "code.png");
            using (var file = File.Create(photo))
                ((BitmapDrawable)Mvx.Resolve<IMvxScanService>().GetBarCodeBitmap(code).ToNative()).Bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
            MediaImplementation.PhotoToTake = photo;
        }

        /// <summary>Runs each typed command and waits until the app has settled; a command that failed throws.</summary>
        public async Task Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                var command = Screen.Run(line);
                await Settle(line);
                if (command.IsFaulted)
                    await command;
            }
        }

        private async Task Settle(string after)
        {
            var idle = Screen.WhenIdle();
            if (await Task.WhenAny(idle, Task.Delay(Timeout)) != idle)
                throw new TimeoutException($"The app did not settle after {after}:\n{Screen.Describe()}");
        }

        public T Top<T>() => Assert.IsType<T>(Screen.Top);

        /// <summary>Waits for work the screen does not see (a fire-and-forget call, a toast's delay).</summary>
        public async Task Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow + Timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The app did not get there:\n" + Screen.Describe());
                await Task.WhenAny(Screen.Changed(), Task.Delay(20));
            }
        }

        /// <summary>Ends the session the device holds, so the next app starts signed out, and drops the device.</summary>
        public async ValueTask DisposeAsync()
        {
            await Task.WhenAny(Screen.WhenIdle(), Task.Delay(Timeout));
            foreach (var dialog in UserDialogs.Open)
                dialog.Answer(dialog.Choices.Count - 1);
            // Signs out as the app does, only when signed in: before any sign-in the Android service has nothing to clear.
            if (await Mvx.Resolve<IStorageService>().LoadObjectFromStoreAsync<Families.Core.Models.ConnectionContext>("Token") != null)
                await new AuthenticationService().ClearAsync();
            if (Directory.Exists(Device))
                Directory.Delete(Device, true);
        }
    }
}
