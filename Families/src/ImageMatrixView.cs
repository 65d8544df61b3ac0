/*
 * Shows a set of images as a page holding a tappable grid, built from either ImageInfo records or
 * ready ImageSource values; the constructor used decides which of the two lists is assigned.
 * Layout picks a column count from the display size, fills a Grid with cached images and wraps it
 * in a scroll view. It runs at construction and again on each device-orientation message received
 * while the page is showing. Tapping an image reports its index through the update delegate and
 * pops the page.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using Families.Data;
using MR.Gestures;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Grid = Xamarin.Forms.Grid;
using ScrollView = Xamarin.Forms.ScrollView;
using StackLayout = MR.Gestures.StackLayout;
using Image = MR.Gestures.Image;

namespace Families
{
    public class ImageMatrixView : FamiliesContentPage
    {
        /// <summary>
        /// Only one of the two lists is assigned, and Layout branches on imageList == null.
        /// </summary>
        List<ImageInfo> imageList;
        List<ImageSource> imageSourceList;
        SelectionChanged update;

        public ImageMatrixView(string title, List<ImageInfo> imageList, SelectionChanged update)
        {
            this.Title = title;
            this.imageList = imageList;
            this.update = update;
            Layout();
        }

        public ImageMatrixView(string title, List<ImageSource> imageSourceList, SelectionChanged update)
        {
            this.Title = title;
            this.imageSourceList = imageSourceList;
            this.update = update;
            Layout();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing means rotations rebuild the
            // grid only while the page is on screen.
            MessagingCenter.Subscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId,
                (message) =>
                {
                    Layout();
                });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId);
        }

        public override void Layout()
        {
            int displayWidth = Util.GetDisplayWidth(this);
            int displayHeight = Util.GetDisplayHeight(this) - Util.GetToolbarHeight(this);
            int columns = 4;
            // Starts at 4 and adds columns until each is at most 96 units wide. For example, width
            // 400 gives 400/4=100 and then 400/5=80, so 5 columns.
            while (displayWidth / columns > 96)
                ++columns;

            // calculate size (no scroll vs vertical scroll)
            int rows;
            int count = imageList == null ? imageSourceList.Count : imageList.Count;
            // Removes columns one at a time until a screenful of square cells (whole rows that
            // fit, times columns) holds fewer than count images, or columns reaches 0. Example:
            // width 400, usable height 600 and 20 images. 5 columns fit 7*5=35, 4 fit 6*4=24, and
            // 3 fit 4*3=12 < 20, so the loop stops at 3.
            while (true)
            {
                rows = (count + (columns - 1)) / columns;
                int imageWidth = displayWidth / columns;
                if (displayHeight / imageWidth * columns < count)
                    break;
                --columns;
                if (columns == 0)
                    break;
            }

            // lay them out
            ++columns;
            // Adding one back undoes the last step of the loop. In the example 3 becomes 4, giving
            // rows (20+3)/4=5 and size 400/4-2=98, which fits in 600. If the first pass already
            // overflows (for example with 1000 images), the result is one column more than the
            // width rule picked. If the loop reached 0, the result is a single column.
            rows = (count + (columns - 1)) / columns;
            int size = displayWidth / columns - 2;

            Grid grid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 1,
                ColumnSpacing = 1,
            };
            // Columns share the width equally while rows get the fixed cell size, so cells come
            // out roughly square.
            for (int i = 0; i < columns; ++i)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            for (int i = 0; i < rows; ++i)
                grid.RowDefinitions.Add(new RowDefinition { Height = size });


            if (imageList != null)
            {
                for (int i = 0; i < imageList.Count; ++i)
                {
                    ImageInfo info = imageList[i];
                    // ImageInfo entries are downsampled to Util.GetMaxSize in both directions and
                    // get a cache key factory built from a Picture that wraps the info. The
                    // ImageSource branch instead downsamples only the width, to the cell size.
                    CachedImage fImg = new CachedImage
                    {
                        Aspect = Aspect.AspectFit,
                        BackgroundColor = Color.Black,
                        BitmapOptimizations = true,
                        DownsampleWidth = Util.GetMaxSize(this),
                        DownsampleHeight = Util.GetMaxSize(this),
                    };

                    Picture p = new Picture
                    {
                        Info = info,
                        Source = Util.GetImageSourceFF(info)
                    };
                    fImg.Source = p.Source;
                    fImg.CacheKeyFactory = new CacheKeyFactory(p);

                    // Index i goes to column i % columns and row i / columns, filling rows left to
                    // right. With 4 columns, image 9 lands in column 1, row 2.
                    grid.Children.Add(fImg, i % columns, i / columns);
                    TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                    fImg.GestureRecognizers.Add(tapGesture);
                    // The for-loop variable is shared across iterations, so it is copied here.
                    // Without the copy, every tap handler would report the final value of i.
                    int index = i;
                    tapGesture.Tapped += (sender, e) =>
                    {
                        // The selection is reported before the page is popped, and the pop is not
                        // awaited.
                        update(index);
                        Navigation.PopAsync();
                    };
                }
            }
            else
            {
                for (int i = 0; i < imageSourceList.Count; ++i)
                {
                    ImageSource imageSource = imageSourceList[i];
                    CachedImage fImg = new CachedImage
                    {
                        Aspect = Aspect.AspectFit,
                        BackgroundColor = Color.Black,
                        BitmapOptimizations = true,
                        DownsampleWidth = size,
                        Source = imageSource
                    };

                    grid.Children.Add(fImg, i % columns, i / columns);
                    TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                    fImg.GestureRecognizers.Add(tapGesture);
                    int index = i;
                    tapGesture.Tapped += (sender, e) =>
                    {
                        update(index);
                        Navigation.PopAsync();
                    };
                }
            }


            ScrollView scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = grid,
                Margin = Util.GetOuterLayoutMargin()
            };
            
            // Replacing Content discards the previous grid, so each rotation rebuilds every image
            // view from scratch.
            Content = new StackLayout { Children = { scrollView } };
        }
    }

    /// <summary>
    /// Declares no members of its own, so it behaves exactly like the gesture-enabled Image it
    /// extends.
    /// </summary>
    public class BorderedImage : Image
    {

    }
}
