using System.Resources;
using Families.Core.Providers;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace Families.Core
{
    /// <summary>
    /// The photo app's core: registers its services and texts, and the start that opens Home or Login.
    /// A platform's setup initializes it, then registers its own services over the portable ones.
    /// </summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // One lazy singleton per service, under each interface it implements.
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();

            Mvx.RegisterSingleton<IMvxTextProvider>(new ResxTextProvider(new ResourceManager("Families.Localization.Resources.AppResources", typeof(App).Assembly)));

            RegisterAppStart(new AppStart());
        }
    }
}
