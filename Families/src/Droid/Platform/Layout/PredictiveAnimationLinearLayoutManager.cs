/*
 * Linear layout manager that reports no support for predictive item animations, so a RecyclerView
 * using it skips the pre-layout pass those animations need.
 */
using Android.Content;
using Android.Support.V7.Widget;

namespace Families.Droid.Platform.Layout
{
    internal class PredictiveAnimationLinearLayoutManager : LinearLayoutManager
    {
        public PredictiveAnimationLinearLayoutManager(Context context)
            : base(context)
        {
        }

        public override bool SupportsPredictiveItemAnimations()
        {
            return false;
        }
    }
}
