// Stand-in for MvvmCross 5's setup (MvvmCross.Core.Platform.MvxSetup): what a platform runs before its
// first screen. It starts a new container with MvvmCross' own services (log, messenger, plug-in manager,
// navigation service, view model loader, the platform's view presenter), then the platform's first
// registrations, the app's Initialize and the platform's last registrations, which take precedence over
// the app's.
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Logging;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Messenger;

namespace MvvmCross.Core.Platform
{
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            MvxSimpleIoCContainer.Initialize();
            Mvx.RegisterSingleton<IMvxLog>(new MvxConsoleLog());
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            // Plug-ins' platform halves are looked up with the Android suffix, this app's only platform.
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager("Droid"));
            Mvx.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            // After the navigation service, which a presenter may follow.
            Mvx.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
            InitializeFirstChance();
            var app = CreateApp();
            Mvx.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();
            InitializeLastChance();
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializeLastChance() { }
    }
}
