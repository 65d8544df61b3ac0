/*
 * Plays one local media file as a full page in a video player with transport controls.
 */
using System;
using Xamarin.Forms;
using MR.Gestures;
using FFImageLoading.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using FormsVideoLibrary;

namespace Families
{
	public class MediaView : FamiliesContentPage
	{
		private string filename;
		private Database.MediaType mediaType;
		private VideoPlayer videoPlayer = new VideoPlayer();

		public MediaView(string filename, Database.MediaType mediaType, string title)
		{
			this.filename = filename;
			this.mediaType = mediaType;
			Title = title;
			Layout();
		}

		public override void Layout()
		{
			// The file name must be an absolute path; a relative name makes the Uri constructor
			// throw.
			videoPlayer.Source = new FileVideoSource
			{
				File = new Uri(filename).AbsoluteUri
			};
			videoPlayer.AreTransportControlsEnabled = true;
			Content = videoPlayer;
		}
	}
}
