/*
 * Lists the media items attached to a record and opens one when its row is tapped. Layout builds a
 * row per item, labelled by its caption, or by the stored file name when the caption is empty.
 * Each row's tap calls DisplayMedia with that item's position. DisplayMedia sends web links to the
 * browser. For other items, it writes the stored blob into the app's Media folder and opens the
 * file in another Android app through a view intent, or, for audio, in an in-app MediaView page.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Android.Content;

using Xamarin.Forms;
using Xamarin.Essentials;

using Families.Data;
using Families.Droid;

namespace Families
{

	public class MediaListView : FamiliesContentPage
	{
    private string title;

		private List<ImageInfo> mediaInfoList;
    private Database.MediaType mediaType;

		private string helpTitle = "MediaListView";

		public MediaListView(Database.MediaType mediaType, string heading, string title, int ID, Database.MediaIdType idType, List<ImageInfo> mediaInfoList, UpdateDelegate update)
		{
    	this.mediaType = mediaType;
			this.title = title;
			this.mediaInfoList = mediaInfoList;
      Title = heading;

			AddTopToolbarAndMenu();

			Layout();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		private void AddTopToolbarAndMenu()
		{
			AddHelp(helpTitle);
		}

		public override void Layout()
		{
			TableView tableView = new TableView
			{
				Intent = TableIntent.Form,
			};

			tableView.BackgroundColor = Color.White;
			tableView.Margin = Util.GetOuterLayoutMargin();

			tableView.Root = new TableRoot();

			var section = new TableSection(title);
			tableView.Root.Add(section);

			for (int index = 0; index < mediaInfoList.Count; index++)
			{
				var imageInfo = mediaInfoList[index];

    		string name = string.IsNullOrEmpty(imageInfo.PicCaption) ? imageInfo.PicSoundName : imageInfo.PicCaption;
        var mediaCell = new LabelValueMediaCell(this, name, "", 0, true);
				section.Add(mediaCell);

				// Copies the loop counter so each tap handler keeps its own row position; captured
				// directly, every handler would see the final value of index.
				int i = index;
				mediaCell.Tapped += (object sender, MR.Gestures.TapEventArgs e) =>
				{
					DisplayMedia(i, mediaCell);
				};
			}

			StackLayout outerLayout = new StackLayout
			{
				Spacing = 0,
        Orientation = StackOrientation.Vertical,
        BackgroundColor = Color.Transparent
			};
			outerLayout.Children.Add(tableView);

			Content = outerLayout;
		}

    // Callback to display the media via external application
    async void DisplayMedia(int index, LabelValueMediaCell mediaCell)
    {
      string picSoundName;
      // Media webpage?
      var imageInfo = mediaInfoList[index];
      if (imageInfo.PicType == (int)Database.MediaType.Url)
      {
        picSoundName = imageInfo.PicSoundNameURL;
        if (!picSoundName.StartsWith("http://") && !picSoundName.StartsWith("https://"))
					picSoundName = "http://" + picSoundName;
				DisplayWebPage(picSoundName);
        return;
      }

			string destDir = Path.Combine(AppContext.DocumentsRoot, "Media");
      if (!Directory.Exists(destDir))
      {
      	Directory.CreateDirectory(destDir);
      }
      // clear the directory of any files!
      string[] destFileNames = Directory.GetFiles(destDir);
      foreach (var destFileName in destFileNames)
      {
      	try
      	{
      		File.Delete(destFileName);
      	}
      	catch
      	{
      	}
      }

      // GetFullPath resolves any ".." parts of the stored name. If the result does not start with
      // the Media folder path plus a separator, nothing is written or opened.
      picSoundName = Path.GetFullPath(Path.Combine(destDir, imageInfo.PicSoundName));
      string fullDestDir = Path.GetFullPath(destDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
      if (!picSoundName.StartsWith(fullDestDir, StringComparison.Ordinal))
        return;

      byte[] blob = null;
      try
      {
        blob = AppContext.DB.GetMediaBlob(imageInfo.ImageId);
      }
      catch
      {
      }
      // A missing blob or a failed read ends the call without any message.
      if (blob == null)
        return;

      try
      {
				using (var a = new BinaryWriter(File.Open(picSoundName, FileMode.Create)))
				{
					a.Write(blob);
				}
      }
      catch (Exception)
      {
        return;
      }

      // A url??
      if (mediaType == Database.MediaType.Document && System.IO.Path.GetExtension(picSoundName).ToLower() == ".url")
      {
        using (var fileStream = new FileStream(picSoundName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          using (TextReader reader = new StreamReader(fileStream))
          {
            for (;;)
            {
              string line = reader.ReadLine();
              if (line == null)
                break;
              if (line.ToLower().StartsWith("url="))
              {
                picSoundName = line.Substring(4);
                if (!picSoundName.StartsWith("http://") && !picSoundName.StartsWith("https://"))
                  picSoundName = "http://" + picSoundName;
                DisplayWebPage(picSoundName);
                return;
              }
            }
          }
        }
      }

      if (mediaType != Database.MediaType.Audio)
      {
        var intent = new Intent(Intent.ActionView);
        var myMime = Android.Webkit.MimeTypeMap.Singleton;

        // The extension is the last piece after splitting on backslashes and dots; for example,
        // docs\notes.pdf gives "pdf". Extensions starting with "htm" map to text/html, and the
        // rest are looked up in Android's MIME table.
        var ar = imageInfo.PicSoundName.Split('\\', '.');
				var ext = ar[ar.Length -1];
        var mimeType = (ext.StartsWith("htm") ? "text/html" : myMime.GetMimeTypeFromExtension(ext));
        var uri = Android.Net.Uri.Parse("file:///" + picSoundName);

        // FileProvider has been required since Android 7+ the purpose is to encapsulate
        // the file:// based content: provider shared data between application processes,
        if ((int)Android.OS.Build.VERSION.SdkInt >= 24 /* N */)
        {
          var context = MainActivity.Instance;
					var fileAtt = new Java.IO.File(picSoundName);
					var fileProvider = Android.Support.V4.Content.FileProvider.GetUriForFile(context, context.ApplicationContext.PackageName + ".fileprovider", fileAtt);
          intent.SetDataAndType(fileProvider, mimeType);
          // file: As an instance of Uri uri, grant the target application temporary access to this Uri.
          // One of the temporary permission flags must be set in order to allow temporary permission grants
          intent.AddFlags(ActivityFlags.GrantReadUriPermission);
        }
        else
        {
          intent.SetDataAndType(uri, mimeType);
        }

        // If no installed app accepts the intent, an alert is shown and nothing is started.
        var l = MainActivity.Instance.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
        if (l.Count == 0)
        {
          DisplayAlert(SR.Get("FileTypeNotSupported"), SR.Get("NoApplicationForFileType"), SR.Get("OK"));
					return;
        }

        if (intent != null)
          MainActivity.Instance.StartActivity(intent);
      }
      else
      {
        // Audio plays in-app, titled by the caption, or by the file name when the caption is
        // empty.
        string sys = string.IsNullOrEmpty(imageInfo.PicCaption) ? imageInfo.PicSoundName : imageInfo.PicCaption;
        await PushPageAsync(new MediaView(picSoundName, mediaType, sys));
      }
		}

    /// <summary>
    /// Opens the address with the platform launcher, and any exception is ignored.
    /// </summary>
    async void DisplayWebPage(string url)
    {
			try
			{
				await Xamarin.Essentials.Launcher.OpenAsync(url);
			}
			catch (Exception)
			{
			}

		}
	}
}
