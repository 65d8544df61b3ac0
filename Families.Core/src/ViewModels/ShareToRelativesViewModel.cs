/*
 * Lets the user choose which members and families an event or album is shared with. Two paged
 * selectable lists load candidates from the event or album service, according to ShareType and
 * DetailIdentifier in the navigation parameter. The lists start with already-shared entries marked
 * by the selection predicate. On confirm, the current selection is compared with those original
 * entries to work out what to unshare and share. The service calls then run in order, and the view
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;

namespace Families.Core.ViewModels
{
	public class ShareToRelativesViewModel : FamiliesViewModelBase<ShareData>
	{
		private readonly IAlbumService _albumService;
		private readonly IEventService _eventService;

		private readonly ICoreSelectedIncrementalLoading<MemberShare> _members;
		private readonly ICoreSelectedIncrementalLoading<FamilyShare> _families;

		private readonly MvxAsyncCommand _shareToRelativesCommand;

		public ShareToRelativesViewModel(IAlbumService albumService, IEventService eventService)
		{
			_albumService = albumService;
            _eventService = eventService;

			var factory = Mvx.Resolve<IIncrementalCollectionFactory>();
			// The second argument is the selection predicate. It marks entries whose AlreadyShared
			// flag is set. Pages hold 50 entries.
			_members = factory.GetCollection<MemberShare>(GetMembersAsync, CanAddToSelectedMembers, 50);
			_families = factory.GetCollection<FamilyShare>(GetFamiliesAsync, CanAddToSelectedFamilies, 50);

			_shareToRelativesCommand = new MvxAsyncCommand(ShareToRelativesAsync);
		}

		public ICoreSelectedIncrementalLoading<MemberShare> Members { get { return _members; } }
		public ICoreSelectedIncrementalLoading<FamilyShare> Families { get { return _families; } }

		public ShareType ShareType
		{
			get { return Parameter.ShareType; }
			private set
			{
				Parameter.ShareType = value;
				RaisePropertyChanged(() => ShareType);
			}
		}

		public int DetailIdentifier
		{
			get { return Parameter.ItemIdentifier; }
			private set
			{
				Parameter.ItemIdentifier = value;
				RaisePropertyChanged(() => DetailIdentifier);
			}
		}

		public ICommand ShareToRelativesCommand { get { return _shareToRelativesCommand; } }

		/// <summary>
		/// ShareType and the identifier live only in Parameter, so saving and restoring the whole
		/// object brings both back after the process is recreated.
		/// </summary>
		protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			base.SaveStateToBundle(bundle);
			bundle.Write(Parameter);
		}

		protected override void ReloadFromBundle(IMvxBundle state)
		{
			base.ReloadFromBundle(state);
			Parameter = state.Read<ShareData>();
		}

		/// <summary>
		/// ShareType picks the service. Any value other than Event or Album throws when a page is
		/// requested.
		/// </summary>
		private Task<PaginationResult<MemberShare>> GetMembersAsync(int pageIndex, int pageSize)
		{
			switch (ShareType)
			{
				case ShareType.Event:
					return _eventService.GetMembersShareByEventAsync(DetailIdentifier, pageIndex, pageSize);
				case ShareType.Album:
					return _albumService.GetMembersShareByAlbumAsync(DetailIdentifier, pageIndex, pageSize);
				default:
					throw new Exception("Not manage share type");
			}
		}

		private Task<PaginationResult<FamilyShare>> GetFamiliesAsync(int pageIndex, int pageSize)
		{
			switch (ShareType)
			{
				case ShareType.Event:
					return _eventService.GetFamiliesShareByEventAsync(DetailIdentifier, pageIndex, pageSize);
				case ShareType.Album:
					return _albumService.GetFamiliesShareByAlbumAsync(DetailIdentifier, pageIndex, pageSize);
				default:
					throw new Exception("Not manage share type");
			}
		}

		private bool CanAddToSelectedFamilies(FamilyShare familyToCheck)
		{
			return familyToCheck.AlreadyShared;
		}

		private bool CanAddToSelectedMembers(MemberShare memberToCheck)
		{
			return memberToCheck.AlreadyShared;
		}

		/// <summary>
		/// Any other ShareType skips the sharing calls but still closes the view. If a service call
		/// throws, the remaining calls and the close are skipped.
		/// </summary>
		private async Task ShareToRelativesAsync()
		{
			switch (ShareType)
			{
				case ShareType.Event:
					await ShareToEventAsync();
					break;
				case ShareType.Album:
					await ShareToAlbumAsync();
					break;
			}

			await NavigationService.Close(this);
		}

		/// <summary>
		/// For each group the unshare call comes before the share call: members first, then
		/// families. A call is made only when its list is non-empty. Each list is built in full
		/// before its call.
		/// </summary>
		private async Task ShareToAlbumAsync()
		{
			var membersToUnshare = GetMemberToUnshare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Unshare {0} member(s)", membersToUnshare.Count));
			if (membersToUnshare.Any())
			{
				await _albumService.UnshareAlbumToMembersAsync(
					DetailIdentifier, membersToUnshare.Select(memberAlbum => memberAlbum.Id).ToArray());
			}

			var memberToShare = GetMemberToShare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Share to {0} new member(s)", memberToShare.Count));
			if (memberToShare.Any())
			{
				await _albumService.ShareAlbumToMembersAsync(
					DetailIdentifier, memberToShare.Select(memberAlbum => memberAlbum.Id).ToArray());
			}

			var familiesToUnshare = GetFamiliesToUnshare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Unshare {0} familie(s)", familiesToUnshare.Count));
			if (familiesToUnshare.Any())
			{
				await _albumService.UnshareAlbumToFamiliesAsync(
					DetailIdentifier, familiesToUnshare.Select(familyAlbum => familyAlbum.Id).ToArray());
			}

			var familiesToShare = GetFamiliesToShare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Share to {0} new familie(s)", familiesToShare.Count));
			if (familiesToShare.Any())
			{
				await _albumService.ShareAlbumToFamiliesAsync(
					DetailIdentifier, familiesToShare.Select(familyAlbum => familyAlbum.Id).ToArray());
			}
		}

		/// <summary>
		/// Mirrors ShareToAlbumAsync with the event service, in the same order and with the same
		/// empty-list skips.
		/// </summary>
		private async Task ShareToEventAsync()
		{
			var membersToUnshare = GetMemberToUnshare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Unshare {0} member(s)", membersToUnshare.Count));
			if (membersToUnshare.Any())
			{
				await _eventService.UnshareEventToMembersAsync(
					DetailIdentifier, membersToUnshare.Select(memberAlbum => memberAlbum.Id).ToArray());
			}

			var memberToShare = GetMemberToShare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Share to {0} new member(s)", memberToShare.Count));
			if (memberToShare.Any())
			{
				await _eventService.ShareEventToMembersAsync(
					DetailIdentifier, memberToShare.Select(memberAlbum => memberAlbum.Id).ToArray());
			}

			var familiesToUnshare = GetFamiliesToUnshare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Unshare {0} familie(s)", familiesToUnshare.Count));
			if (familiesToUnshare.Any())
			{
				await _eventService.UnshareEventToFamiliesAsync(
					DetailIdentifier, familiesToUnshare.Select(familyAlbum => familyAlbum.Id).ToArray());
			}

			var familiesToShare = GetFamiliesToShare().ToList();
			Logger.Log(MvxLogLevel.Debug, () => string.Format("Share to {0} new familie(s)", familiesToShare.Count));
			if (familiesToShare.Any())
			{
				await _eventService.ShareEventToFamiliesAsync(
					DetailIdentifier, familiesToShare.Select(familyAlbum => familyAlbum.Id).ToArray());
			}
		}

		/// <summary>
		/// Considers only entries already loaded into the list. Example: loaded A and B already
		/// shared, C not; selected B and C. A is unshared. Matching uses the element type's
		/// equality.
		/// </summary>
		private IEnumerable<MemberShare> GetMemberToUnshare()
		{
			var selectedMembers = _members.SelectedItems.ToList();
			return _members.Where(memberAlbum => memberAlbum.AlreadyShared)
				.ToList()
				.Where(memberAlbum => !selectedMembers.Contains(memberAlbum))
				.ToList();
		}

		/// <summary>
		/// Same example: C is selected and was not originally shared, so only C is shared. B stays
		/// untouched.
		/// </summary>
		private IEnumerable<MemberShare> GetMemberToShare()
		{
			var currentMembers = _members.SelectedItems.ToList();
			var originalMembers = _members.Where(memberAlbum => memberAlbum.AlreadyShared).ToList();

			return currentMembers.Where(memberAlbum => !originalMembers.Contains(memberAlbum))
				.ToList();
		}

		/// <summary>
		/// Returns the selected families that were not shared when loaded, mirroring
		/// GetMemberToShare.
		/// </summary>
		private IEnumerable<FamilyShare> GetFamiliesToShare()
		{
			var selectedFamilies = _families.SelectedItems.ToList();
			var originalFamilies = _families.Where(familyAlbum => familyAlbum.AlreadyShared).ToList();

			return selectedFamilies.Where(familyAlbum => !originalFamilies.Contains(familyAlbum))
				.ToList();
		}

		/// <summary>
		/// Returns the loaded families that were shared but are no longer selected, mirroring
		/// GetMemberToUnshare.
		/// </summary>
		private IEnumerable<FamilyShare> GetFamiliesToUnshare()
		{
			var selectedFamilies = _families.SelectedItems.ToList();
			return _families.Where(familyAlbum => familyAlbum.AlreadyShared)
				.ToList()
				.Where(familyAlbum => !selectedFamilies.Contains(familyAlbum))
				.ToList();
		}
	}
}
