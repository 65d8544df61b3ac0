// Stand-in for the Android Support Design library (Android.Support.Design.Widget): the app bar (which
// never moves), the collapsing toolbar's title and tabs made from a view pager's pages. Nothing is
// drawn.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Support.Design.Widget
{
    public class AppBarLayout : ViewGroup
    {
        public AppBarLayout(Context context) : base(context) { }

        public int TotalScrollRange { get; set; }

        /// <summary>Nothing scrolls here, so the bar never moves and the listener never hears of it.</summary>
        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener) { }

        public interface IOnOffsetChangedListener : IJavaObject
        {
            void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset);
        }
    }

    public class CollapsingToolbarLayout : ViewGroup
    {
        public CollapsingToolbarLayout(Context context) : base(context) { }

        public string Title { get; set; }
    }

    public class TabLayout : ViewGroup
    {
        public TabLayout(Context context) : base(context) { }

        /// <summary>The tabs' texts.</summary>
        public IList<string> Tabs { get; } = new List<string>();

        /// <summary>One tab per page of the pager's adapter, titled as the adapter says.</summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            Tabs.Clear();
            var adapter = viewPager.Adapter;
            for (int i = 0; i < (adapter?.Count ?? 0); i++)
                Tabs.Add(adapter.GetPageTitle(i));
        }
    }
}
