using Acr.UserDialogs;
using Android.Content;
using Android.Widget;
using Families.Core;
using Families.Core.Services;
using Families.Core.Services.Authentication;
using Families.Core.Services.Dialog;
using Families.Core.Services.PushNotification;
using Families.Core.Services.Storage;
using Families.Droid.Platform.Bindings;
using Families.Droid.Platform.Services;
using Families.Droid.Services;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace Families.Droid
{
    /// <summary>
    /// MvvmCross on Android for the photo app: the core App, the plug-ins' Android halves, and the
    /// Android services registered over the portable ones. The value converters of the core and of
    /// this assembly are found by name as the base setup fills them.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext)
            : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new App();
        }

        protected override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager);
            Plugins.Authentication.PluginLoader.Instance.EnsureLoaded();
            Plugins.BarCodeScanner.PluginLoader.Instance.EnsureLoaded();
            Plugins.PictureChooser.PluginLoader.Instance.EnsureLoaded();
            Plugins.Scrolling.PluginLoader.Instance.EnsureLoaded();
        }

        /// <summary>
        /// Runs after the App registered its services, so these take their place.
        /// </summary>
        protected override void InitializeLastChance()
        {
            Mvx.LazyConstructAndRegisterSingleton<IStorageService, DroidStorageService>();
            Mvx.LazyConstructAndRegisterSingleton<IDialogService, DroidDialogService>();
            Mvx.LazyConstructAndRegisterSingleton<IPictureService, DroidPictureService>();
            Mvx.LazyConstructAndRegisterSingleton<IUploadBackgroundService, DroidUploadBackgroundService>();
            Mvx.LazyConstructAndRegisterSingleton<IAuthenticateAwareService, DroidAuthenticateAwareService>();
            Mvx.LazyConstructAndRegisterSingleton<IPushNotificationService, DroidPushNotificationService>();
            Mvx.RegisterSingleton<IUserDialogs>(UserDialogs.Instance);
            base.InitializeLastChance();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<ImageView>("PicassoImageUri", view => new PicassoImageUriBinding(view));
            base.FillTargetFactories(registry);
        }
    }
}
