/*
 * Declares a picture chooser whose results come back through the PicturesSelected event, not as
 * return values; the event args carry either stream-based or path-based pictures.
 */
using Families.Plugins.PictureChooser.Models;
using System;
using System.Collections.Generic;

namespace Families.Plugins.PictureChooser.Contracts
{
	public class SelectedPicturesEventArgs : EventArgs
	{
		public IEnumerable<PictureInfo> SelectedPicturesInfos { get; }

		public IEnumerable<LocalPictureInfo> SelectedLocalPicturesInfos { get; }

		/// <summary>
		/// Each constructor fills only one list and leaves the other null, so handlers must check
		/// which one is set.
		/// </summary>
		public SelectedPicturesEventArgs(IEnumerable<PictureInfo> selectedPicturesInfos)
		{
			SelectedPicturesInfos = selectedPicturesInfos;
		}

		public SelectedPicturesEventArgs(IEnumerable<LocalPictureInfo> selectedPicturesInfos)
		{
			SelectedLocalPicturesInfos = selectedPicturesInfos;
		}
	}

	public interface IMvxPictureChooser
	{
		void SelectPictures();

		void TakePicture();

		event EventHandler<SelectedPicturesEventArgs> PicturesSelected;
	}
}
