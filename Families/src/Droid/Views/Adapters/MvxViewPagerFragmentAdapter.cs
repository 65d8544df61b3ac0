using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Droid.Support.V4;

namespace Families.Droid.Views.Adapters
{
    /// <summary>
    /// The tabs of a collapsing app bar activity: one fragment and view model per tab, kept by
    /// MvvmCross's caching pager adapter as the caching activity's tabs are.
    /// </summary>
    internal class MvxViewPagerFragmentAdapter : MvxCachingFragmentStatePagerAdapter
    {
        public MvxViewPagerFragmentAdapter(Context context, FragmentManager fragmentManager, IEnumerable<FragmentInfo> fragments)
            : base(context, fragmentManager, fragments)
        {
        }

        public class FragmentInfo : MvxViewPagerFragmentInfo
        {
            public FragmentInfo(string title, Type fragmentType, Type viewModelType)
                : base(title, fragmentType, viewModelType)
            {
            }
        }
    }
}
