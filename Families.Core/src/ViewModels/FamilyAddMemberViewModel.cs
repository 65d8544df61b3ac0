/*
 * Lets the user choose which members belong to one family, then sends only the differences to the
 * relative service. Members load page by page into a selectable collection, and each member's
 * IsInFamily flag is the predicate given to that collection. UpdateMembersCommand compares those
 * flags with the current selection, adds members, then removes members, publishes
 * FamilyMembersUpdatedMessage and closes the page. Parameter carries the FamilyId that both the
 * page loader and the update use, and it is written to and read back from the state bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Messages;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    public class FamilyAddMemberViewModel : FamiliesViewModelBase<FamilyAddMemberData>
    {
        private readonly IRelativeService _relativeService;
        private readonly ICoreSelectedIncrementalLoading<MemberFamily> _members;
        private readonly MvxAsyncCommand _updateMembersCommand;
        private readonly MvxAsyncCommand _refreshCommand;

        public FamilyAddMemberViewModel(IRelativeService relativeService)
        {
            // When no service is injected, one is resolved from the MvvmCross container.
            _relativeService = relativeService ?? Mvx.Resolve<IRelativeService>();
            var incrementalCollectionFactory = Mvx.Resolve<IIncrementalCollectionFactory>();
            // GetMembersAsync supplies pages of 50 members, and CanAddItemToSelecteditems is the
            // predicate the collection uses for SelectedItems.
            _members = incrementalCollectionFactory.GetCollection<MemberFamily>(GetMembersAsync, CanAddItemToSelecteditems, 50);
            _updateMembersCommand = new MvxAsyncCommand(UpdateMembersAsync);
            _refreshCommand = new MvxAsyncCommand(RefreshAsync);
        }

        public ICoreSupportIncrementalLoading<MemberFamily> Members
        {
            get { return _members; }
        }

        public ICommand UpdateMembersCommand
        {
            get { return _updateMembersCommand; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restores Parameter so that FamilyId is set again before any page is requested after
            // the view model is rebuilt.
            Parameter = state.Read<FamilyAddMemberData>();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Write(Parameter);
        }

        private Task<PaginationResult<MemberFamily>> GetMembersAsync(int pageIndex, int pageSize)
        {
            Task<PaginationResult<MemberFamily>> getMembersTask = _relativeService.GetMembersAsync<MemberFamily>(Parameter.FamilyId, pageIndex, pageSize);
            // The continuation runs only when the fetch faults, and it shows an error; the
            // original task is still returned, so the collection sees the same fault.
            getMembersTask.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);
            return getMembersTask;
        }

        private async void OnGetItemsFailed(Task<PaginationResult<MemberFamily>> obj)
        {
            await ShowError(TextSource.GetText("OnGetItemFailed_Message"));
        }

        private bool CanAddItemToSelecteditems(MemberFamily memberFamily)
        {
            return memberFamily.IsInFamily;
        }

        /// <summary>
        /// Additions are sent before removals. If either call throws, the later steps are skipped,
        /// no message is published, and the page stays open after HandleException. Example: with A
        /// and B flagged IsInFamily, C not flagged, and A and C selected, C is added and B is
        /// removed.
        /// </summary>
        private async Task UpdateMembersAsync()
        {
            try
            {
                List<MemberFamily> membersToAdd = GetMembersToAdd().ToList();
                await _relativeService.AddMembersToFamilyAsync(Parameter.FamilyId, membersToAdd);

                List<MemberFamily> membersToRemove = GetMembersToRemove().ToList();
                await _relativeService.RemoveMembersFromFamilyAsync(Parameter.FamilyId, membersToRemove);

                // The message carries both lists so FamilyDetailViewModel can patch its member
                // list without reloading it.
                Messenger.Publish(new FamilyMembersUpdatedMessage(this, membersToAdd, membersToRemove));
                await ShowSuccess(TextSource.GetText("UpdateMembers_Success"));
                await NavigationService.Close(this);
            }
            catch (Exception ex)
            {
                await HandleException(ex);
            }
        }

        private IEnumerable<MemberFamily> GetMembersToRemove()
        {
            // Contains matches items using MemberFamily equality, and only members already loaded
            // into the collection are compared.
            List<MemberFamily> selectedMembers = _members.SelectedItems.ToList();
            // Yields the members flagged IsInFamily that are no longer selected.
            return _members.Where(memberAlbum => memberAlbum.IsInFamily).ToList().Where(memberAlbum => !selectedMembers.Contains(memberAlbum)).ToList();
        }

        private IEnumerable<MemberFamily> GetMembersToAdd()
        {
            var m = _members.SelectedItems.ToList();
            List<MemberFamily> originalMembers = _members.Where(memberAlbum => memberAlbum.IsInFamily).ToList();
            // Keeps the selected members that are not flagged IsInFamily, which are the newly
            // chosen ones.
            return m.Where(memberAlbum => !originalMembers.Contains(memberAlbum)).ToList();
        }

        private async Task<int> RefreshAsync()
        {
            try
            {
                // Refresh is reached through the non-generic interface. Its count is returned, or
                // 0 after HandleException if the refresh throws.
                return await ((ICoreSupportIncrementalLoading)Members).RefreshAsync();
            }
            catch (Exception ex)
            {
                await HandleException(ex);
                return 0;
            }
        }
    }
}
