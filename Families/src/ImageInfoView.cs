/*
 * Shows and edits the details of one picture from a list, with buttons to step through the list
 * and to delete. Layout reads imageInfoList[index] and rebuilds the whole page: a preview,
 * editable caption, date, name and description, a preferred-picture switch and the bottom toolbar.
 * Layout runs each time the page appears, after every saved edit, and after moving or deleting, so
 * the index field alone selects what is shown. Edits write the record back to the database, and
 * most of them call the update callback so the caller can refresh its own view.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Families.Data;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace Families
{
  public class ImageInfoView : FamiliesContentPage
  {
    Database db = AppContext.DB;
    private string title;

    private List<ImageInfo> imageInfoList;
    /// <summary>
    /// Position of the shown picture in imageInfoList. Navigation and deletion change it and then
    /// rebuild the page through Layout.
    /// </summary>
    private int index;
    private CallbackDelegate update;
    private ImageInfo imageInfo;
    private TableView tableView;

    private string helpTitle = "ImageInfoView";

    public ImageInfoView(string title, List<ImageInfo> imageInfoList, int index, CallbackDelegate update)
    {
      this.title = title;
      this.imageInfoList = imageInfoList;
      this.index = index;
      this.update = update;

      Title = SR.Get("PictureInformation");

      AddTopToolbarAndMenu();
    }

		private void AddTopToolbarAndMenu()
		{
      AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			Layout();
		}

    public override void Layout()
		{
      // With a read-only database, the entries and the switch are shown but disabled.
      bool enable = !db.ReadOnly;

			imageInfo = imageInfoList[index];

  		tableView = new TableView
			{
				Intent = TableIntent.Form,
				HasUnevenRows = true
			};

      tableView.BackgroundColor = Color.White;
		  tableView.Margin = Util.GetOuterLayoutMargin();

      tableView.Root = new TableRoot();

      var section = new TableSection(title);
      tableView.Root.Add(section);

      var pictureCell = new PictureCell(this, imageInfo);
		  pictureCell.Height = 120;

		  section.Add (pictureCell);

      AddLabelValueEntry(section, SR.Get("Caption"), imageInfo.PicCaption, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Sentences, enable, (text) =>
      {
        imageInfo.PicCaption = text;
        db.Update(imageInfo);
        if (update != null)
          update();

        Layout();
      });

      AddLabelValueEntry(section, SR.Get("Date"), imageInfo.PicDate, EntryPopup.EditType.Default, 0, 30, CapitalizationType.Sentences, enable, (text) =>
      {
        imageInfo.PicDate = text;
        db.Update(imageInfo);
        if (update != null)
          update();

        Layout();
      });


      // An IDBPPic of -1 marks a record whose name can be edited here. For every other record, the
      // name is shown as a plain label.
      var special = (imageInfo.IDBPPic == -1);
      if (special)
      {
        AddLabelValueEntry(section, SR.Get("Name"), imageInfo.PicName, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Sentences, enable, (text) =>
        {
          imageInfo.PicName = text;
          db.Update(imageInfo);

          Layout();
        });
      }
      else
      {
        section.Add(new LabelValueCell(this, SR.Get("Name"), imageInfo.PicName, 0, special));
      }

      // ---- Description
      AddLabelValueEditor(section, SR.Get("Description"), imageInfo.PicDesc, false, 0, 0, CapitalizationType.Sentences, enable, 
            (text, extra) =>
      {
        imageInfo.PicDesc = (string)text;
        db.Update(imageInfo);
        if (update != null)
          update();

        Layout();
      });


      // Turning the switch on or off sets this record's PicPref to 1 or 0. In both cases, every
      // other picture in the list is written back with PicPref 0, so at most one in the list stays
      // preferred.
      LabelSwitchCell preferredPictureCell = new LabelSwitchCell(SR.Get("PreferredPicture"), imageInfo.PicPref == 1, true, (cell, on) =>
      {
        imageInfo.PicPref = on ? 1 : 0;
        db.Update(imageInfo);

        // Unset all other prefered pictures
        for (int index2 = 0; index2 < imageInfoList.Count; index2++)
        {
          // The loop uses its own counter so the field index, which marks the current picture, is
          // left untouched.
          if (index2 != index)
          {
            var imageInfo2 = imageInfoList[index2];
            imageInfo2.PicPref = 0;
            db.Update(imageInfo2);

          }
        }
        if (update != null)
           update();

      });
      if (!enable)
        preferredPictureCell.Enable(false);
      section.Add(preferredPictureCell);

			toolbar = AddBottomToolbar(this);

			StackLayout outerLayout = new StackLayout
			{
			Spacing = 0,
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Color.Transparent
			};

      outerLayout.Children.Add(tableView);
      outerLayout.Children.Add(toolbar);
			Content = outerLayout;

      if (imageInfo.ImageId != 0)
      {
        var data = AppContext.DB.GetMediaBlob(imageInfo.ImageId);
        if (data != null)
        {
          ExifLib.ExifReader.ReadJpeg(new MemoryStream(data));
        }
      }
		}

    public StackLayout AddBottomToolbar(ContentPage page)
    {
      ToolbarImageButton backButton = new ToolbarImageButton ("backward") {
        HorizontalOptions = LayoutOptions.CenterAndExpand
      };

      backButton.Up += delegate {

        // Moving back stops at the first picture. The button is dimmed to half opacity when there
        // is nothing earlier to show.
        if (index > 0)
        {
          index--;
          Layout();
        }
        backButton.Opacity = index > 0 ? 1.0 : 0.5;
      };

      backButton.Opacity = index > 0 ? 1.0 : 0.5;

      // The position is shown 1-based; for example, index 1 in a list of five gives "2 of 5".
      Label label = new Label {
        Text = (index + 1) + " " + SR.Get("of") + " " + imageInfoList.Count,
        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
        HorizontalTextAlignment = TextAlignment.Center,
        VerticalTextAlignment = TextAlignment.Center
      };

      ToolbarImageButton forwardButton = new ToolbarImageButton ("forward") {
        HorizontalOptions = LayoutOptions.CenterAndExpand
      };
      forwardButton.Up += delegate {
        // Moving forward stops at the last picture, index Count - 1.
        if (index < imageInfoList.Count - 1)
        {
          index++;
          Layout();
        }
        forwardButton.Opacity = index < imageInfoList.Count - 1 ? 1.0 : 0.5;
      };

      forwardButton.Opacity = index < imageInfoList.Count - 1 ? 1.0 : 0.5;

      toolbar = Util.BottomToolbar(this);

      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });  // Add a spacer

      toolbar.Children.Add(backButton);
      toolbar.Children.Add(new Label());
      toolbar.Children.Add(label);
      toolbar.Children.Add(new Label());
      toolbar.Children.Add(forwardButton);

      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });      // Add a spacer

      // The delete button is only added when the database can be written.
      if (!db.ReadOnly)
      {
        ToolbarImageButton deleteButton = new ToolbarImageButton("trash");
        deleteButton.Up += delegate {
          DeleteImage();
        };

        toolbar.Children.Add(deleteButton);
        toolbar.Children.Add(new Label());
      }

      return toolbar;
    }

    /// <summary>
    /// Asks for confirmation, removes the record from the database and the list, and then picks the
    /// picture to show next.
    /// </summary>
    async void DeleteImage()
    {
			bool answer = await DisplayAlert(title, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No"));
			if (!answer)
				return;

			db.Delete(imageInfo);
      imageInfoList.RemoveAt(index);

      if (update != null)
        update();

      // After removal, the same index shows the following picture. If the last picture was
      // deleted, the index steps back; for example, deleting index 2 of three leaves two pictures
      // and index 1.
      if (index > imageInfoList.Count - 1)
        index--;

      // No more pictures?
      if (index < 0)
      {
				await Navigation.PopAsync();
			}
			else
      {
        Layout();
      }
    }

    class PictureCell : ViewCell
    {
      public PictureCell(Page page, ImageInfo imageInfo)
      {
				// The image is downsampled to the page's maximum size, and its cache key comes
				// from the Picture built from the record.
				var image = new FFImageLoading.Forms.CachedImage
				{
					BackgroundColor = Color.Transparent,
					Aspect = Aspect.AspectFit,
					BitmapOptimizations = true,
					DownsampleWidth = Util.GetMaxSize(page),
					DownsampleHeight = Util.GetMaxSize(page)
				};

	  		if (imageInfo != null)
	  		{
					Picture p = new Picture() { Info = imageInfo, Source = Util.GetImageSourceFF(imageInfo) };
					image.Source = p.Source;
					image.CacheKeyFactory = new CacheKeyFactory(p);
				}
        else
        {
		      // Without a record, a placeholder image from file is shown.
		      image.Source = ImageSource.FromFile("head.png");
        }

        var stackLayvout = new StackLayout();
        stackLayvout.Margin = new Thickness(10, 0, 0, 0);
        stackLayvout.Orientation = StackOrientation.Horizontal;

        stackLayvout.Children.Add(image);
        View = stackLayvout;
      }
    }
  }
}
