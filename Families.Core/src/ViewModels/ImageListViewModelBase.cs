/*
 * Shows a paged list of pictures that loads more pages as it scrolls. Each page comes from the
 * subclass's GetPicturesAsync. The item identifier and IsMine flag come in through navigation
 * parameters and are kept in one private data object, so saving and reloading state carries both
 * values together. Tapping a picture opens the slideshow at that picture's page. A long action
 * shows an action sheet that the subclass fills. Pictures added elsewhere reach the list through
 * the messenger.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Families.Core.Dialogs;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.ViewModels
{
	public abstract class ImageListViewModelBase : ViewModelBase
	{
		/// <summary>
		/// Holds ItemIdentifier and IsMine. ReloadFromBundle replaces the whole object.
		/// </summary>
		private ImageListBaseData _imageListData;
		/// <summary>
		/// Held in a field because the MvvmCross messenger ends a subscription once its token is
		/// collected.
		/// </summary>
		private MvxSubscriptionToken _pictureAddedToken;
		protected readonly IListSupportIncrementalLoading<Picture> _pictures;
		private readonly MvxCommand<Picture> _navigateToSlideshowCommand;
		private readonly MvxCommand<Picture> _displayAvailableActionsCommand;

		protected int ItemIdentifier
		{
			get { return _imageListData.ItemIdentifier; }
			private set { _imageListData.ItemIdentifier = value; }
		}

		protected bool IsMine
		{
			get { return _imageListData.IsMine; }
			private set { _imageListData.IsMine = value; }
		}

		protected ImageListViewModelBase() : base()
		{
			_imageListData = new ImageListBaseData();

			var factory = Mvx.Resolve<IIncrementalCollectionFactory>();
			// The collection calls GetPicturesAsync with a page index and NumbesrOfItemsToFetch as
			// the page size, 75 unless a subclass overrides it.
			_pictures = factory.GetCollection<Picture>(GetPicturesAsync, NumbesrOfItemsToFetch);
			_navigateToSlideshowCommand = new MvxCommand<Picture>(NavigateToSlideshow);
			_displayAvailableActionsCommand = new MvxCommand<Picture>(DisplayAvailableActionsAsync);

			_pictureAddedToken = Messenger.SubscribeOnMainThread<PictureAddedMessage>(OnPictureAdded);
		}

		public ICoreSupportIncrementalLoading<Picture> Pictures { get { return _pictures; } }

		public ICommand NavigateToSlideshowCommand { get { return _navigateToSlideshowCommand; } }

		protected virtual int NumbesrOfItemsToFetch { get { return 75; } }

		public ICommand DisplayAvailableActionsCommand { get { return _displayAvailableActionsCommand; } }

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
			// Each key is optional. A present but malformed value makes int.Parse or bool.Parse
			// throw.
			if (parameters.Data.ContainsKey("DetailIdentityIdentifier"))
				ItemIdentifier = int.Parse(parameters.Data["DetailIdentityIdentifier"]);
			if (parameters.Data.ContainsKey("DetailIsMine"))
				IsMine = bool.Parse(parameters.Data["DetailIsMine"]);
		}

		protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			base.SaveStateToBundle(bundle);
			bundle.Write(_imageListData);
		}

		protected override void ReloadFromBundle(IMvxBundle state)
		{
			base.ReloadFromBundle(state);
			_imageListData = state.Read<ImageListBaseData>();
		}

		protected abstract Task<PaginationResult<Picture>> GetPicturesAsync(int pageIndex, int pageSize);

		public abstract SlideShowType SlideShowType { get; }

		private void NavigateToSlideshow(Picture selectedPicture)
		{
			// ItemIdentifier fills both ItemIdentifier and AlbumIdentifier. PageToFetch lets the
			// slideshow load the page that contains the tapped picture.
			var parameter = new SlideShowData()
			{
				SlideShowType = SlideShowType,
				ItemIdentifier = ItemIdentifier,
				PictureId = selectedPicture.Id,
				AlbumIdentifier = ItemIdentifier,
				PageToFetch = Pictures.GetPageNumber(selectedPicture),
			};

			NavigationService.Navigate<SlideShowViewModel, SlideShowData>(parameter);
		}

		/// <summary>
		/// The method is async void because it is the command's handler. The sheet is shown only
		/// when PopulateActionSheet added at least one option. With the base implementation nothing
		/// is added, so nothing is shown.
		/// </summary>
		private async void DisplayAvailableActionsAsync(Picture picture)
		{
			var actionSheetConfig = new ActionSheetConfig()
			{
				UseBottomSheet = true,
			};

			await PopulateActionSheet(picture, actionSheetConfig);

			if (actionSheetConfig.Options.Any())
				DialogService.ActionSheet(actionSheetConfig);
		}

		/// <summary>
		/// The default adds no options and returns a completed task.
		/// </summary>
		protected virtual Task PopulateActionSheet(Picture picture, ActionSheetConfig actionSheetConfig)
		{
			return Task.FromResult((object)null);
		}

		private void OnPictureAdded(PictureAddedMessage obj)
		{
			// The handler runs on the main thread. It prepends the picture only when the message
			// targets this list's identifier and the picture is not already loaded, so a repeated
			// message adds no duplicate.
			if (obj.EntityId == ItemIdentifier && !_pictures.Contains(obj.AddedPicture))
				_pictures.Insert(0, obj.AddedPicture);
		}

		private class ImageListBaseData
		{
			public int ItemIdentifier { get; set; }
			public bool IsMine { get; set; }
		}
	}
}
