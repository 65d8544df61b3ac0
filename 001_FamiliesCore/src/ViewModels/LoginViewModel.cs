using Families.Core.Parameters;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// The sign-in screen; a deep link that arrived before signing in comes with it.
    /// </summary>
    public class LoginViewModel : FamiliesViewModelBase<DeepLinkData>
    {
    }
}
