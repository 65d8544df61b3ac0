using Families.Core.Models;
using MvvmCross.Droid.Support.Design;

namespace Families.Droid.Views
{
    /// <summary>
    /// The bottom sheet of a picture's comments, the one DroidDialogService shows; the slide show
    /// dismisses it.
    /// </summary>
    internal class CommentListFragment : MvxBottomSheetDialogFragment, IDismissDialog
    {
    }
}
