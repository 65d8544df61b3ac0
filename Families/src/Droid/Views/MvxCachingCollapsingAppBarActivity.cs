/*
 * Base activities for screens with a collapsing app bar. Once the view model is set, the caching
 * activity loads the subclass's layout, makes the toolbar the action bar with an up button, and
 * listens to the app bar's scroll offset. As the bar collapses, the large header title fades out
 * at 30% and the toolbar title fades in at 90%. Two flags keep each fade from restarting on every
 * offset callback. The tabbed variants add a TabLayout and ViewPager after their base setup,
 * filled from the tabs a subclass returns.
 */
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using System;
using static System.Math;

namespace Families.Droid.Views
{
    abstract class MvxCachingCollapsingAppBarActivity<T> : MvxAppCompatActivity<T>, AppBarLayout.IOnOffsetChangedListener
        where T : class, IMvxViewModel
    {
        /// <summary>
        /// Subclasses supply these resource ids for views found in the layout named by LayoutId.
        /// </summary>
        protected abstract int ToolbarId { get; }
        public abstract int ApplicationBarLayoutIdentifier { get; }
        protected abstract int CollapsingToolbarLayoutId { get; }
        public abstract int AppBarTitleIdentifier { get; }
        public abstract int AppBarHeaderTitleIdentifier { get; }
        public abstract int LayoutId { get; }

        /// <summary>
        /// Collapse fractions: at 0.9 or more the toolbar title appears; at 0.3 or more the header
        /// title fades out.
        /// </summary>
        private const float PercentageToShowTitleAtToolbar = 0.9f;
        private const float PercentageToHideTitleDetails = 0.3f;

        private const int AlphaAnimationsDuration = 200;

        /// <summary>
        /// These match the starting state: the header title is shown and the toolbar title is
        /// hidden instantly in SetupAppBar.
        /// </summary>
        private bool _isApplicationBarHeaderVisible = true;
        private bool _isTitleVisible = false;

        private Toolbar _toolbar;
        private AppBarLayout _appBarLayout;
        private CollapsingToolbarLayout _collapsingToolbarLayout;
        private View _appBarTitle;
        private View _appBarHeaderTitle;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home (up) finishes the activity, and the base handler still runs afterwards.
            if (item.ItemId == Android.Resource.Id.Home)
                Finish();

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Views can only be found after the layout is set, and the app bar setup needs those
            // views, so this order is required.
            SetContentView(LayoutId);

            SetupAppBarBindings();

            SetupAppBar();
        }

        public void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset)
        {
            var scrollRange = appBarLayout.TotalScrollRange;
            // Example: with TotalScrollRange 400 and an offset of -360, the fraction is 0.9. That
            // hides the header title (0.3 or more) and fades in the toolbar title.
            float percentage = (float)Abs(verticalOffset) / scrollRange;

            HandleAlphaOnTitle(percentage);
            HandleToolbarTitleVisibility(percentage);
        }

        private void SetupAppBarBindings()
        {
            _toolbar = FindViewById<Toolbar>(ToolbarId);
            _collapsingToolbarLayout = FindViewById<CollapsingToolbarLayout>(CollapsingToolbarLayoutId);
            _appBarTitle = FindViewById(AppBarTitleIdentifier);
            _appBarHeaderTitle = FindViewById(AppBarHeaderTitleIdentifier);
            _appBarLayout = FindViewById<AppBarLayout>(ApplicationBarLayoutIdentifier);
        }

        private void SetupAppBar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A one-space title leaves the collapsing layout with no visible text of its own, so
            // only the custom title views show.
            _collapsingToolbarLayout.Title = " ";
            _appBarLayout.AddOnOffsetChangedListener(this);
            // A zero duration hides the toolbar title at once, matching _isTitleVisible being
            // false.
            StartAlphaAnimation(_appBarTitle, 0, ViewStates.Invisible);
        }


        private void HandleToolbarTitleVisibility(float percentage)
        {
            if (percentage >= PercentageToShowTitleAtToolbar)
            {
                // The flag makes the fade run only when the fraction crosses the threshold, not on
                // every offset change.
                if (!_isTitleVisible)
                {
                    StartAlphaAnimation(_appBarTitle, AlphaAnimationsDuration, ViewStates.Visible);
                    _isTitleVisible = true;
                }
            }
            else
            {
                if (_isTitleVisible)
                {
                    StartAlphaAnimation(_appBarTitle, AlphaAnimationsDuration, ViewStates.Invisible);
                    _isTitleVisible = false;
                }
            }
        }

        private void HandleAlphaOnTitle(float percentage)
        {
            if (percentage >= PercentageToHideTitleDetails)
            {
                // Same pattern as the toolbar title: the header fades only on the first crossing
                // in each direction.
                if (_isApplicationBarHeaderVisible)
                {
                    StartAlphaAnimation(_appBarHeaderTitle, AlphaAnimationsDuration, ViewStates.Invisible);
                    _isApplicationBarHeaderVisible = false;
                }
            }
            else
            {
                if (!_isApplicationBarHeaderVisible)
                {
                    StartAlphaAnimation(_appBarHeaderTitle, AlphaAnimationsDuration, ViewStates.Visible);
                    _isApplicationBarHeaderVisible = true;
                }
            }
        }

        /// <summary>
        /// Fades a view in or out. The visibility argument only picks the direction; the view's
        /// Visibility property is never changed. FillAfter keeps the final alpha once the animation
        /// ends, so the view stays faded.
        /// </summary>
        static void StartAlphaAnimation(Android.Views.View v, long duration, ViewStates visibility)
        {
            var alphaAnimation = (visibility == ViewStates.Visible)
                ? new AlphaAnimation(0f, 1f)
                : new AlphaAnimation(1f, 0f);

            alphaAnimation.Duration = duration;
            alphaAnimation.FillAfter = true;
            v.StartAnimation(alphaAnimation);
        }
    }

    /// <summary>
    /// Tabbed variant of MvxCollapsingAppBarActivity that adds a TabLayout and a ViewPager.
    /// </summary>
    abstract class MvxCollapsingAppBarWithToolbarActivity<T> : MvxCollapsingAppBarActivity<T>
        where T : class, IMvxViewModel
    {
        public abstract int TabLayoutId { get; }
        public abstract int ViewPagerId { get; }

        private TabLayout _tabLayout;
        private ViewPager _viewPager;

        protected override void OnViewModelSet()
        {
            // The base must run first, so the layout exists before the tab views are looked up.
            base.OnViewModelSet();

            SetupTabsBindings();
            SetupTabs();
        }

        private void SetupTabs()
        {
            // Sets a 100-pixel gap between pages.
            _viewPager.PageMargin = 100;
            // Pages come from the custom fragment adapter over the subclass's tabs, and the
            // TabLayout then mirrors the pager's pages.
            _viewPager.Adapter = new Adapters.MvxViewPagerFragmentAdapter(this, SupportFragmentManager, GetTabs());
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        private void SetupTabsBindings()
        {
            _tabLayout = FindViewById<TabLayout>(TabLayoutId);
            _viewPager = FindViewById<ViewPager>(ViewPagerId);
        }

        protected abstract System.Collections.Generic.IEnumerable<Adapters.MvxViewPagerFragmentAdapter.FragmentInfo> GetTabs();
    }

    /// <summary>
    /// Tabbed variant of the caching activity. It uses MvvmCross's caching fragment state pager
    /// adapter, which takes the list of fragment infos from GetTabs.
    /// </summary>
    abstract class MvxCachingCollapsingAppBarWithToolbarActivity<T> : MvxCachingCollapsingAppBarActivity<T>
        where T : class, IMvxViewModel
    {
        public abstract int TabLayoutId { get; }
        public abstract int ViewPagerId { get; }

        private TabLayout _tabLayout;
        private ViewPager _viewPager;

        protected override void OnViewModelSet()
        {
            // The base must run first, so the layout and app bar exist before the tab views are
            // found.
            base.OnViewModelSet();

            SetupTabsBindings();
            SetupTabs();
        }

        private void SetupTabs()
        {
            _viewPager.PageMargin = 100;
            // The TabLayout is attached after the adapter is set, so it picks up these pages.
            _viewPager.Adapter = new MvvmCross.Droid.Support.V4.MvxCachingFragmentStatePagerAdapter(this, SupportFragmentManager, GetTabs());
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        private void SetupTabsBindings()
        {
            _tabLayout = FindViewById<TabLayout>(TabLayoutId);
            _viewPager = FindViewById<ViewPager>(ViewPagerId);
        }

        protected abstract System.Collections.Generic.List<MvvmCross.Droid.Support.V4.MvxViewPagerFragmentInfo> GetTabs();
    }
}
