/*
 * Base activity for MvvmCross screens with a collapsing app bar. Once the view model is set, it
 * inflates the subclass's layout, looks up the toolbar, app bar and title views by the ids
 * subclasses supply, and registers itself for app bar offset changes. Each offset change becomes a
 * collapse fraction that fades a header title out from 0.3 and a toolbar title in from 0.9. Two
 * flags record the current state, so a fade starts only when a threshold is crossed.
 */
using System;

using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Families.Droid.Views {
  internal abstract class MvxCollapsingAppBarActivity<T> : MvxAppCompatActivity<T>, AppBarLayout.IOnOffsetChangedListener
    where T : class, IMvxViewModel {

    #region Non-public variables

    /// <summary>
    /// Compared with the collapse fraction. For example, offset -270 with a scroll range of 300
    /// gives 0.9, so the toolbar title fades in.
    /// </summary>
    const float PercentageToShowTitleAtToolbar = 0.9f;
    const float PercentageToHideTitleDetails = 0.3f;

    const int AlphaAnimationsDuration = 200;

    /// <summary>
    /// These start out matching the first state: SetupAppBar hides the toolbar title at once, and
    /// the header title starts out shown.
    /// </summary>
    bool _isTitleVisible;
    bool _isApplicationBarHeaderVisible = true;

    Android.Support.V7.Widget.Toolbar _toolbar;
    AppBarLayout _appBarLayout;
    CollapsingToolbarLayout _collapsingToolbarLayout;
    View _appBarTitle;
    View _appBarHeaderTitle;

    #endregion

    #region Properties

    protected abstract int ToolbarId { get; }

    public abstract int ApplicationBarLayoutIdentifier { get; }

    protected abstract int CollapsingToolbarLayoutId { get; }

    public abstract int AppBarTitleIdentifier { get; }

    public abstract int AppBarHeaderTitleIdentifier { get; }

    public abstract int LayoutId { get; }

    #endregion

    #region Public methods

    public override bool OnOptionsItemSelected (IMenuItem item) {
      if (item.ItemId == Android.Resource.Id.Home) {
        // The Up arrow closes the activity. The base handler still runs for every item.
        Finish ();
      }
      return base.OnOptionsItemSelected (item);
    }

    #endregion

    #region Non-public methods

    protected override void OnViewModelSet () {
      base.OnViewModelSet ();
      // The layout must be inflated before SetupAppBarBindings, because FindViewById searches it.
      // SetupAppBar then uses the fields those lookups fill.
      SetContentView (LayoutId);

      SetupAppBarBindings ();
      SetupAppBar ();
    }

    public void OnOffsetChanged (AppBarLayout appBarLayout, int verticalOffset) {
      int maxScroll = appBarLayout.TotalScrollRange;
      // Gives 0 when fully expanded and 1 when fully collapsed. With a range of 0 and an offset of
      // 0 the result is NaN, every >= test below is false, and so the header title shows and the
      // toolbar title hides.
      float percentage = (float)Math.Abs (verticalOffset) / (float)maxScroll;

      HandleAlphaOnTitle (percentage);
      HandleToolbarTitleVisibility (percentage);
    }


    void SetupAppBarBindings () {
      _toolbar = FindViewById <Android.Support.V7.Widget.Toolbar>(ToolbarId);
      _collapsingToolbarLayout = FindViewById <CollapsingToolbarLayout> (CollapsingToolbarLayoutId);
      _appBarTitle = FindViewById <View> (AppBarTitleIdentifier);
      _appBarHeaderTitle = FindViewById <View> (AppBarHeaderTitleIdentifier);
      _appBarLayout = FindViewById <AppBarLayout> (ApplicationBarLayoutIdentifier);
    }

    void SetupAppBar () {
      SetSupportActionBar (_toolbar);
      SupportActionBar.SetDisplayHomeAsUpEnabled (true);
      // A one-space title stops the collapsing layout from drawing visible title text of its own.
      _collapsingToolbarLayout.Title = " ";

      // hiding & showing the title when toolbar expanded & collapsed
      _appBarLayout.AddOnOffsetChangedListener (this);

      // A zero duration hides the toolbar title at once, which matches _isTitleVisible starting
      // false.
      StartAlphaAnimation (_appBarTitle, 0, ViewStates.Invisible);
    }

    void HandleToolbarTitleVisibility (float percentage) {
      if (percentage >= PercentageToShowTitleAtToolbar) {
        if (!_isTitleVisible) {
          StartAlphaAnimation (_appBarTitle, AlphaAnimationsDuration, ViewStates.Visible);
          _isTitleVisible = true;
        }
      } else {
        if (_isTitleVisible) {
          StartAlphaAnimation (_appBarTitle, AlphaAnimationsDuration, ViewStates.Invisible);
          _isTitleVisible = false;
        }
      }
    }

    void HandleAlphaOnTitle (float percentage) {
      if (percentage >= PercentageToHideTitleDetails) {
        if (_isApplicationBarHeaderVisible) {
          StartAlphaAnimation (_appBarHeaderTitle, AlphaAnimationsDuration, ViewStates.Invisible);
          _isApplicationBarHeaderVisible = false;
        }
      } else {
        if (!_isApplicationBarHeaderVisible) {
          StartAlphaAnimation (_appBarHeaderTitle, AlphaAnimationsDuration, ViewStates.Visible);
          _isApplicationBarHeaderVisible = true;
        }
      }
    }

    static void StartAlphaAnimation (View v, long duration, ViewStates visibility) {
      // The visibility argument only picks the fade direction. FillAfter keeps the final alpha,
      // and the view's Visibility property is never changed.
      AlphaAnimation alphaAnimation = (visibility == ViewStates.Visible)
        ? new AlphaAnimation (0f, 1f)
        : new AlphaAnimation (1f, 0f);

      alphaAnimation.Duration = duration;
      alphaAnimation.FillAfter = true;
      v.StartAnimation (alphaAnimation);
    }

    #endregion
  }
}
