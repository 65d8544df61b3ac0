using Android.App;
using Android.Content;
using Android.OS;
using Families.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Families.Droid.Views
{
    /// <summary>
    /// Opened by a link of the app's own scheme: families://event/CODE joins and opens that event,
    /// families://member/CODE that member, through Home or, without a session, after Login.
    /// </summary>
    [Activity]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "families")]
    public class DeepLinkView : MvxAppCompatActivity<DeepLinkViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The link's host says what the code is for; its path is the code.
            var code = Intent.Data.Path.Trim('/');
            switch (Intent.Data.Host)
            {
                case "event":
                    ViewModel.NavigateToEventCommand.Execute(code);
                    break;

                case "member":
                    ViewModel.NavigateToMemberCommand.Execute(code);
                    break;
            }
        }
    }
}
