// The photo app started as its platform starts it, against the server stand-in: a setup registering the
// platform services (here the doubles of Doubles.cs; issue 8 brings the Android Setup), the core App, its
// start, and the text presenter as the screen that the tests drive with typed commands.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Families.Core;
using Families.Core.Services;
using Families.Core.Services.Authentication;
using Families.Core.Services.Dialog;
using Families.Core.Services.Storage;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.PictureChooser.Contracts;
using FamiliesApi;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FamiliesPhotos.Tests
{
    public sealed class PhotoApp : IAsyncDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private static readonly Lazy<Task<FamiliesApiServer>> SharedServer = new Lazy<Task<FamiliesApiServer>>(() => FamiliesApiServer.StartAsync());

        public FamiliesApiServer Server { get; private set; }
        public Store Store => Server.Store;
        public MvxTextPresenter Screen { get; private set; }
        public Storage Storage { get; private set; }
        public Scanner Scanner { get; } = new Scanner();
        public Uploads Uploads { get; } = new Uploads();

        /// <summary>Starts the app on <paramref name="storage"/> (a new device when null) and waits for its first screen.</summary>
        public static async Task<PhotoApp> StartAsync(Storage storage = null)
        {
            var app = new PhotoApp { Server = await SharedServer.Value, Storage = storage ?? new Storage() };
            OauthServiceBase.ApiRoot = app.Server.Address;
            UserDialogs.Toasts.Clear();
            new Setup(app).Initialize();
            Mvx.Resolve<IMvxAppStart>().Start();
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

        /// <summary>Ends the session this process holds, so the next app starts signed out.</summary>
        public async ValueTask DisposeAsync()
        {
            await Task.WhenAny(Screen.WhenIdle(), Task.Delay(Timeout));
            foreach (var dialog in UserDialogs.Open)
                dialog.Answer(dialog.Choices.Count - 1);
            await new AuthenticationService().ClearAsync();
        }

        private class Setup : MvxSetup
        {
            private readonly PhotoApp _app;

            public Setup(PhotoApp app) => _app = app;

            protected override IMvxApplication CreateApp() => new App();

            protected override IMvxViewPresenter CreateViewPresenter() => _app.Screen = new MvxTextPresenter(TextWriter.Null);

            protected override void InitializeLastChance()
            {
                var pictures = new Pictures();
                Mvx.RegisterSingleton<IStorageService>(_app.Storage);
                Mvx.RegisterSingleton<IUserDialogs>(UserDialogs.Instance);
                Mvx.RegisterSingleton<IDialogService>(new Dialogs(_app.Screen));
                Mvx.RegisterSingleton<IPictureService>(pictures);
                Mvx.RegisterSingleton<IMvxPictureChooser>(pictures);
                Mvx.RegisterSingleton<IUploadBackgroundService>(_app.Uploads);
                Mvx.RegisterSingleton<IMvxScanService>(_app.Scanner);
            }
        }
    }
}
