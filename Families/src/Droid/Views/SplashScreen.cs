using Android.App;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Families.Droid.Views
{
    /// <summary>
    /// The launcher: it sets up MvvmCross, then the core's start opens Home or Login.
    /// </summary>
    [Activity(Label = "Families", MainLauncher = true)]
    public class SplashScreen : MvxSplashScreenAppCompatActivity
    {
    }
}
