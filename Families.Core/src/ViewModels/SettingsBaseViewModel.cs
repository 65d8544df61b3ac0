/*
 * Empty MvvmCross view model with no members beyond its base class.
 */
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class SettingsBaseViewModel : MvxViewModel
    {
    }
}
