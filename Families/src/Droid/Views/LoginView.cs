using Android.App;
using Families.Plugins.Authentication.Droid.Views;

namespace Families.Droid.Views
{
    /// <summary>
    /// The sign-in screen: Facebook's sign-in comes back to it, which hands the result on to the
    /// authentication plug-in.
    /// </summary>
    [Activity]
    public class LoginView : MvxFacebookActivity
    {
    }
}
