/*
 * Pages through a list of picture records in a horizontal carousel, with a caption over each image
 * and a bottom toolbar for stepping, jumping, zooming, editing info, adding and deleting. The
 * constructor turns each ImageInfo into a Picture, and Layout builds a new carousel and toolbar
 * from those Pictures. Layout runs again on every appearance and after each change. The index
 * field carries the current position between rebuilds: it is saved from the carousel on
 * disappearing and on orientation messages, and it is set by the callbacks of pushed pages. List
 * changes are reported back through the update delegate.
 */
using Families.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using static Families.App;
using static Families.Util;
using static Families.ImageMatrixView;
using DeviceOrientation.Forms.Plugin.Abstractions;
using System.Collections.ObjectModel;
using Xamarin.Essentials;

namespace Families
{
	public class ImagesView : FamiliesContentPage
	{
		const string helpTitle = "ImagesView";

		public ObservableCollection<Picture> Pictures { get; set; }

		Database db = AppContext.DB;

		int id;
		Database.MediaIdType idType;
		List<ImageInfo> imageInfoList;
		int index;
		UpdateDelegate update;

		CarouselViewControl carouselView;
		ToolbarImageButton backButton;
		ToolbarImageButton forwardButton;
		ToolbarTextButton indexButton;

		public ImagesView(string title, int id, Database.MediaIdType idType,
			List<ImageInfo> imageInfoList, int index, UpdateDelegate update)
		{
			Title = title;
			this.id = id;
			this.idType = idType;
			this.imageInfoList = imageInfoList;
			this.index = index;
			this.update = update;

			AddTopToolbarAndMenu();

			SetPictures();

			BindingContext = this;
        }

        void AddTopToolbarAndMenu()
		{
			AddHelp(helpTitle);
		}

		/// <summary>
		/// Replaces the collection instead of editing it, so Layout must run afterwards to give the
		/// new collection to a new carousel.
		/// </summary>
		void SetPictures()
        {
			Pictures = new ObservableCollection<Picture>();

			for (int i = 0; i < imageInfoList.Count; i++)
			{
				var imageInfo = imageInfoList[i];

				var picture = new Picture();
				picture.Info = imageInfo;
				// Trim drops the trailing line break that AppendLine leaves when the later fields
				// are empty.
				picture.Caption = GetCaption(imageInfo).Trim();

				Pictures.Add(picture);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			MessagingCenter.Subscribe<DeviceOrientationChangeMessage>(
				this, DeviceOrientationChangeMessage.MessageId,
				(DeviceOrientationChangeMessage message) =>
				{
					// Only the position is stored here, and it takes effect the next time Layout
					// builds the carousel.
					index = carouselView.Position;
				});

			Layout(IsLandscape(this));
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Saving the position lets OnAppearing return to the same picture after a pushed page
			// closes, because Layout creates the carousel with Position = index.
			index = carouselView.Position;

			MessagingCenter.Unsubscribe<DeviceOrientationChangeMessage>(this,
				DeviceOrientationChangeMessage.MessageId);
		}

		void Layout(bool landscape)
		{
			// Clearing every Source makes the AdjustImages call at the end of this method load
			// each source again.
			foreach (var picture in Pictures)
			{
				picture.Source = null;
			}

			var itemTemplate = new DataTemplate(() =>
			{
				// The image spans both rows, while the caption sits only in the fixed 200-unit
				// bottom row. Because the caption is bottom-aligned, it is drawn over the lower
				// part of the image.
				var mainGrid = new Grid();
				mainGrid.RowDefinitions.Add(new RowDefinition
				{
					Height = new GridLength(1, GridUnitType.Star)
				});
				mainGrid.RowDefinitions.Add(new RowDefinition
				{
					Height = 200
				});

				var image = new CachedImage
				{
					Aspect = Aspect.AspectFit,
					BackgroundColor = Color.Black,

					BitmapOptimizations = true,
					DownsampleWidth = GetMaxSize(this),
					DownsampleHeight = GetMaxSize(this),
				};

				image.SetBinding(CachedImage.SourceProperty, "Source",
					BindingMode.OneWay, null, null);

				image.ErrorPlaceholder = "image_unavailable.png";
				image.CacheKeyFactory = new CustomCacheKeyFactory();

				mainGrid.Children.Add(image, 0, 1, 0, 2);

				var label = new Label
				{
					Margin = 5,
					TextColor = Color.White,
					FontSize = 16,
					VerticalTextAlignment = TextAlignment.End,
					HorizontalTextAlignment = TextAlignment.Center
				};
				label.SetBinding(Label.TextProperty, "Caption",
					BindingMode.OneWay, null, null);

				mainGrid.Children.Add(label, 0, 1);

				return mainGrid;
			});

			carouselView = new CarouselViewControl
			{
				ItemTemplate = itemTemplate,
				Position = index,
				HeightRequest = 200,
				Orientation = CarouselViewOrientation.Horizontal,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ItemsSource = Pictures
			};
			carouselView.PositionSelected += (sender, e) =>
			{
				UpdateToolbar();
				AdjustImages();
			};

			toolbar = CreateBottomToolbar(this, landscape);

			var mainStackLayout = new StackLayout
			{
				BackgroundColor = Color.Black,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0
			};

			// With no pictures, an expanding empty label takes the carousel's place and keeps the
			// toolbar at the bottom.
			if (Pictures.Count > 0)
				mainStackLayout.Children.Add(carouselView);
			else
				mainStackLayout.Children.Add(new Label
				{
					VerticalOptions = LayoutOptions.FillAndExpand
				});

			mainStackLayout.Children.Add(toolbar);

			AdjustImages();

			Content = mainStackLayout;
		}

		/// <summary>
		/// Keeps at most 7 lines of caption, date and description. For example, caption "A", date
		/// "1990" and a 10-line description split into 12 pieces, and only "A", "1990" and the
		/// first 5 description lines are kept.
		/// </summary>
		string GetCaption(ImageInfo imageInfo)
		{
			var sb = new StringBuilder();

			if (!string.IsNullOrEmpty(imageInfo.PicCaption))
			{
				sb.AppendLine(imageInfo.PicCaption);
			}

			if (!string.IsNullOrEmpty(imageInfo.PicDate))
			{
				sb.AppendLine(imageInfo.PicDate);
			}

			if (!string.IsNullOrEmpty(imageInfo.PicDesc))
			{
				sb.Append(imageInfo.PicDesc);
			}

			// Splitting on '\n' also breaks lines inside the fields themselves, so the 7-line
			// limit counts every line.
			string[] array = sb.ToString().Split('\n');
			sb.Length = 0;

			for (int i = 0; i < Math.Min(array.Length, 7); i++)
			{
				if (sb.Length > 0)
					sb.AppendLine();

				sb.Append(array[i]);
			}

			return sb.ToString();
		}

		class CustomCacheKeyFactory : ICacheKeyFactory
		{
			public string GetKey(ImageSource imageSource, object bindingContext)
			{
				// The cache is keyed by the record's IDBR, so each record gets one cache entry
				// whatever its ImageSource is. The binding context must be a Picture.
				return (bindingContext as Picture).Info.IDBR.ToString();
			}
		}

		/// <summary>
		/// Buttons that act on a current picture are added only when Pictures is not empty. Add and
		/// trash are added only when the database is writable. FillAndExpand labels spread the
		/// button groups apart, and plain labels leave small gaps.
		/// </summary>
		public StackLayout CreateBottomToolbar(FamiliesContentPage page, bool landscape)
		{
			var expandButton = new ToolbarImageButton("expand");
			expandButton.Up += async (sender, e) =>
			{
					await PushPageAsync(new ImageView(Title, Pictures[carouselView.Position]), false);
            };

			backButton = new ToolbarImageButton("backward");
			backButton.Up += (sender, e) =>
			{
				if (carouselView.Position > 0)
					carouselView.Position--;

				UpdateToolbar();
			};

			indexButton = new ToolbarTextButton("")
			{
				VerticalOptions = LayoutOptions.Center
			};
			// When this page reappears, OnAppearing rebuilds with Position = index, so a position
			// chosen in the matrix view takes effect then.
			indexButton.Up += async (sender, e) =>
			{
				await PushPageAsync(new ImageMatrixView(
					Title,
					imageInfoList,
					(position) =>
					{
						index = position;
					}));
			};

			forwardButton = new ToolbarImageButton("forward");
			forwardButton.Up += (sender, e) =>
			{
				if (carouselView.Position < Pictures.Count - 1)
					carouselView.Position++;

				UpdateToolbar();
			};

			ToolbarImageButton addButton = null;

			if (!db.ReadOnly)
			{
				addButton = new ToolbarImageButton("add")
				{
					Margin = new Thickness(3, 0, 0, 0)
				};
				addButton.Up += async (sender, e) => { await AddImage(); };
			}

			var infoButton = new ToolbarImageButton("info");
			infoButton.Up += async (sender, e) =>
			{
				await PushPageAsync(
					new ImageInfoView(
						Title,
						imageInfoList,
						carouselView.Position,
						() =>
						{
							// The index is clamped in case the list shrank, the caller is told
							// with position 0, and the pictures and layout are rebuilt.
							if (index > imageInfoList.Count - 1)
								index = imageInfoList.Count - 1;

							if (update != null)
								update(imageInfoList, 0);

							SetPictures();
							Layout(IsLandscape(this));
						}));
			};

			toolbar = BottomToolbar(this);

			if (addButton != null)
			{
				toolbar.Children.Add(addButton);
				toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
			}

			if (Pictures.Count > 0)
			{
				toolbar.Children.Add(expandButton);
				toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

				toolbar.Children.Add(backButton);
				toolbar.Children.Add(new Label());

				toolbar.Children.Add(indexButton);
				toolbar.Children.Add(new Label());

				toolbar.Children.Add(forwardButton);
				toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

				toolbar.Children.Add(infoButton);

				if (!db.ReadOnly)
				{
					var deleteButton = new ToolbarImageButton("trash");
					deleteButton.Up += (sender, e) => { DeleteImage(); };

					toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
					toolbar.Children.Add(deleteButton);
				}
			}

			UpdateToolbar();

			return toolbar;
		}

		/// <summary>
		/// For 10 pictures at position 2 the text is "3 of 10". Back is dimmed to 0.5 only at
		/// position 0, and forward is dimmed only at position 9, the last one, because 9 &gt; 10 -
		/// 2.
		/// </summary>
		void UpdateToolbar()
		{
			indexButton.Text = $"{carouselView.Position + 1} {SR.Get("of")} {Pictures.Count}";
			AppContext.HelpText1 = indexButton.Text;
			backButton.Opacity = carouselView.Position > 0 ? 1 : 0.5;
			forwardButton.Opacity = carouselView.Position <= Pictures.Count - 2 ? 1 : 0.5;
		}

		/// <summary>
		/// The new order is one more than the highest PicOrder, or 0 for an empty list. For
		/// example, orders 0, 3 and 1 give 4.
		/// </summary>
		async Task AddImage()
		{
			// recalculate order
			int order = 0;
			foreach (var imageInfo in imageInfoList)
			{
				if (order <= imageInfo.PicOrder)
					order = imageInfo.PicOrder + 1;
			}

			await AddPicture(
				id,
				idType,
				order,
				index,
				() =>
				{
					// The list is reloaded from the database so it includes the new record, and
					// the view moves to its last entry.
					imageInfoList = db.GetImages(id, idType);
					index = imageInfoList.Count - 1;

					SetPictures();
					Layout(IsLandscape(this));

					if (update != null)
						update(imageInfoList, index);
				});
		}

		/// <summary>
		/// Removes the record from the database and from imageInfoList, which is the same list
		/// object the caller passed in, then clamps index. Deleting position 4 of 5 leaves index 3,
		/// and deleting the only picture leaves -1, after which Layout shows the empty label.
		/// </summary>
		async void DeleteImage()
		{
			// delete image
			if (await DisplayAlert(Title, SR.Get("Delete") + "?",
					SR.Get("Yes"), SR.Get("No")))
			{
				index = carouselView.Position;

				var imageInfo = imageInfoList[index];

				// delete picture out of list
				db.Delete(imageInfo);
				imageInfoList.RemoveAt(index);
				if (index > imageInfoList.Count - 1)
					index = imageInfoList.Count - 1;

				SetPictures();
				Layout(IsLandscape(this));

				if (update != null)
					update(imageInfoList, index);
			}
		}

		/// <summary>
		/// Fills only the sources that are still null. After Layout has cleared them this loads all
		/// of them, and it also runs on every carousel position change.
		/// </summary>
		void AdjustImages()
        {
			foreach (var picture in Pictures)
            {
				if (picture.Source == null)
					picture.Source = GetImageSourceFF(picture.Info);
            }
        }
    }

	/// <summary>
	/// Item bound by the carousel template: Source feeds the image, Caption feeds the label, and
	/// Info supplies the cache key.
	/// </summary>
	public class Picture
	{
		public ImageInfo Info { get; set; }
		public ImageSource Source { get; set; }
		public string Caption { get; set; }
	}
}
