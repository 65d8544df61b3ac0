/*
 * An empty MvvmCross view model with no state, commands or behaviour.
 */
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class AppStartViewModel : MvxViewModel
    {
    }
}
