/*
 * Shows the photo box screen as a fragment inside the home view, with two swipeable tabs. It
 * inflates a bound layout, builds pages for albums and photos with localized tab titles, and
 * attaches them to a view pager whose tabs follow the pager.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Families.Core.Messages;
using Families.Core.ViewModels;
using Families.Droid.Helpers;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.Design;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using Square.Picasso;
using Families.Core.ViewModels.Photos;
using MvvmCross.Platform;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Families.Droid.Views.Photos;

namespace Families.Droid.Views.Album.List
{
    /// <summary>
    /// MvvmCross places this fragment in the home view's container with the menu_photo_box id; the
    /// Register name is the Java class name Android uses for it.
    /// </summary>
    [MvxFragmentPresentation(typeof(HomeViewModel), Resource.Id.menu_photo_box)]
    [Register("families.droid.fragments.PhotoBoxFragment")]
    internal class PhotoBoxFragment : MvxFragment<PhotoBoxViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is discarded; the returned view is the bound inflation below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Must run before BindingInflate so the inflated layout binds to this fragment's view
            // model.
            this.EnsureBindingContextIsSet(inflater);
            var ignored = this.BindingInflate(Resource.Layout.fragment_albums_list, null);

            var viewPager = ignored.FindViewById<ViewPager>(Resource.Id.viewpager);
            var tabs = ignored.FindViewById<TabLayout>(Resource.Id.tabs);

            // Tab order follows this list: albums first, then photos, each page built with its own
            // view model type.
            var fragmentsInfoList = new List<MvxViewPagerFragmentInfo>
            {
                new MvxViewPagerFragmentInfo(LocalizationHelper.GetLocalizedText(typeof(PhotoBoxViewModel), "Tabs_Albums"),
                    typeof(AlbumListFragment), typeof(AlbumListViewModel)),
                new MvxViewPagerFragmentInfo(LocalizationHelper.GetLocalizedText(typeof(PhotoBoxViewModel), "Tabs_Photos"),
                    typeof(PhotosFragment), typeof(PhotosViewModel))
            };

            // ChildFragmentManager is used because the pages are nested inside this fragment, and
            // the caching adapter keeps page state across swipes.
            var adapter = new MvxCachingFragmentStatePagerAdapter(Activity, ChildFragmentManager, fragmentsInfoList);
            viewPager.Adapter = adapter;
            // Tab titles come from the adapter, that is, the localized titles above.
            tabs.SetupWithViewPager(viewPager);

            return ignored;
        }       
    }
}
