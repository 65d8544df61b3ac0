// Android's part of starting the photo app, and no more: the app's FamiliesApplication is created and
// told it was created, then the launcher activity (SplashScreen) is created and resumed, as the system
// does (for a link, DeepLinkView instead, with an Intent that views the link); the project's Setup, app
// start and view models do the rest, shown by the text presenter, which reads commands from standard
// input until quit or the end.
//   dotnet run --project examples/FamiliesPhotos -- ADDRESS [LINK]
// ADDRESS is the server's root (default the app's own server); LINK a link of the app's scheme
// (families://event/CODE, families://member/CODE); the device lives in the folder ANDROID_DEVICE_DIR
// names (default ~/.android-device).
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Families.Core.Services;
using Families.Droid;
using Families.Droid.Views;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace FamiliesPhotos.Example
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            if (args.Length > 0)
                OauthServiceBase.ApiRoot = args[0].TrimEnd('/') + "/";
            var application = new FamiliesApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            var launched = args.Length > 1 ? new DeepLinkView { Intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[1])) } : (Activity)new SplashScreen();
            var instrumentation = new Instrumentation();
            instrumentation.CallActivityOnCreate(launched, null);
            instrumentation.CallActivityOnResume(launched);
            await ((MvxTextPresenter)Mvx.Resolve<IMvxViewPresenter>()).RunAsync(Console.In);
        }
    }
}
