/*
 * Shows one family and its members, loaded in pages of 50 by the family's ItemIdentifier, and
 * offers delete, remove-member, open-member and edit-members actions. It listens on the messenger
 * for member deletions and for FamilyMembersUpdatedMessage from the add-member page, and patches
 * the loaded member list in place instead of reloading it. Deleting the family closes the page and
 * then publishes FamilyDeletedMessage, so the list page can drop it. RefreshItem reloads the
 * family and then the member pages while the Refreshing flag is set.
 */
namespace Families.Core.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Acr.UserDialogs;

    using Families.Core.Helpers;
    using Families.Core.Messages;
    using Families.Core.Models;
    using Families.Core.Parameters;
    using Families.Core.Services;
    using Families.Plugins.Scrolling.Factories;
    using Families.Plugins.Scrolling.Models;

    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using MvvmCross.Plugins.Messenger;

    public class FamilyDetailViewModel : FamiliesDetailViewModelBase<Family, FamilyDetailData>
    {
        /// <summary>
        /// The subscription tokens are kept in fields, which ties the main-thread subscriptions to
        /// this view model.
        /// </summary>
        private MvxSubscriptionToken _memberDeletedSubscription;
        private MvxSubscriptionToken _familyMemberUpdatedSubscription;
        private readonly IRelativeService _relativeService;
        private readonly IUserDialogs _dialogService;
        private readonly MvxAsyncCommand<Member> _removeMemberFromFamilyCommand;
        private readonly MvxCommand<Member> _navigateToMemberCommand;
        private readonly MvxCommand _updateMembersCommand;
        private readonly IListSupportIncrementalLoading<Member> _members;

        public FamilyDetailViewModel(IRelativeService relativeService, IUserDialogs dialogService)
        {
            _relativeService = relativeService;
            _dialogService = dialogService;
            var incrementalCollectionFactory = Mvx.Resolve<IIncrementalCollectionFactory>();
            _members = incrementalCollectionFactory.GetCollection<Member>(GetMembersAsync, 50);
            _removeMemberFromFamilyCommand = new MvxAsyncCommand<Member>(RemoveMemberFromFamily);
            _navigateToMemberCommand = new MvxCommand<Member>(NavigateToMember);
            _updateMembersCommand = new MvxCommand(NavigateToUpdateMemberPage);
            // Both handlers run on the main thread, where they change the bound member collection.
            _memberDeletedSubscription = Messenger.SubscribeOnMainThread<MemberDeletedMessage>(OnMemberDeleted);
            _familyMemberUpdatedSubscription = Messenger.SubscribeOnMainThread<FamilyMembersUpdatedMessage>(OnFamilyMembersUpdated);
        }

        public ICommand RemoveMemberFromFamilyCommand
        {
            get { return _removeMemberFromFamilyCommand; }
        }

        public ICommand NavigateToMemberCommand
        {
            get { return _navigateToMemberCommand; }
        }

        public ICommand UpdateMembersCommand
        {
            get { return _updateMembersCommand; }
        }

        public string FamilyName
        {
            // Example: if the Family text is "Family" and Parameter.Name is "Smith", this yields
            // "Family Smith". It reads Parameter, so it works before Item is loaded.
            get { return string.Format("{0} {1}", TextSource.GetText("Family"), Parameter.Name); }
        }

        public ICoreSupportIncrementalLoading<Member> Members
        {
            get { return _members; }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Write(Parameter);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            Parameter = state.Read<FamilyDetailData>();
        }

        private Task<PaginationResult<Member>> GetMembersAsync(int pageIndex, int pageSize)
        {
            // Uses ItemIdentifier rather than Item, so member pages can load before the family
            // itself has been fetched.
            return _relativeService.GetMembersByFamilyAsync(ItemIdentifier, pageIndex, pageSize);
        }

        protected override Task<Family> GetItem(int itemIdentifier)
        {
            return this._relativeService.GetFamilyAsync(ItemIdentifier);
        }

        /// <summary>
        /// Nothing happens if the user declines. The page is closed before FamilyDeletedMessage is
        /// published with Item. If the delete call throws, neither step happens and HandleException
        /// reports the error.
        /// </summary>
        protected override async Task DeleteItem()
        {
            if (!await this._dialogService.ConfirmAsync(TextSource.GetText("DeleteItem_Confirm")))
            {
                return;
            }

            try
            {
                await this._relativeService.DeleteFamilyAsync(Item.Id);
                await this.ShowSuccess(TextSource.GetText("DeleteItem_Success"));
                await this.NavigationService.Close(this);
                this.Messenger.Publish(new FamilyDeletedMessage(this, Item));
            }
            catch (Exception e)
            {
                await this.HandleException(e);
            }
        }

        /// <summary>
        /// The loading overlay is shown only after the user confirms. The finally block hides it
        /// whether the removal succeeds or throws.
        /// </summary>
        private async Task RemoveMemberFromFamily(Member memberToRemove)
        {
            if (!await _dialogService.ConfirmAsync("[Do you really want to remove this member from this family ?"))
            {
                return;
            }

            try
            {
                _dialogService.ShowLoading("[Removing user]");
                await _relativeService.RemoveMemberFromFamilyAsync(ItemIdentifier, memberToRemove.Id);
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
            finally
            {
                _dialogService.HideLoading();
            }
        }

        /// <summary>
        /// Refreshing stays true across both the family reload and the member refresh, and finally
        /// resets it. On failure the error is handled and null is returned instead of a family.
        /// </summary>
        protected override async Task<Family> RefreshItem()
        {
            try
            {
                Refreshing = true;
                Family family = await base.RefreshItem();
                await ((ICoreSupportIncrementalLoading)_members).RefreshAsync();
                return family;
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
            finally
            {
                Refreshing = false;
            }
            return null;
        }

        private void NavigateToMember(Member member)
        {
            // The name is passed so the member page can show it before loading, and IsMe is set to
            // false for members opened from here.
            var detailData = new MemberDetailData
            {
                ItemIdentifier = member.Id,
                Name = member.Name,
                IsMe = false
            };
            NavigationService.Navigate<MemberDetailViewModel, MemberDetailData>(detailData, null);
        }

        private void OnMemberDeleted(MemberDeletedMessage deletedMemberMessage)
        {
            // The deleted member is looked up by Id in Item.Members, and that instance is removed
            // from the paged list. When no Id matches, the list is left unchanged.
            var foundMember = Item.Members.FirstOrDefault(member => member.Id == deletedMemberMessage.DeletedMember.Id);
            if (foundMember != null)
            {
                _members.Remove(foundMember);
            }
        }

        private void OnFamilyMembersUpdated(FamilyMembersUpdatedMessage familyMembersUpdatedMessage)
        {
            // ToList snapshots each list before iterating. Added members are appended with no
            // duplicate check, while a removal happens only when Contains finds the member.
            foreach (MemberFamily memberToAdd in familyMembersUpdatedMessage.AddedMembers.ToList())
            {
                TraceHelper.ShowDiagnostic(this, string.Format("Add member {0} to family", memberToAdd.Name));
                _members.Add(memberToAdd);
            }

            foreach (MemberFamily memberToRemove in familyMembersUpdatedMessage.RemovedMembers.ToList())
            {
                if (_members.Contains(memberToRemove))
                {
                    TraceHelper.ShowDiagnostic(this, string.Format("Remove member {0} from family", memberToRemove.Name));
                    _members.Remove(memberToRemove);
                }
            }
        }

        private void NavigateToUpdateMemberPage()
        {
            // Item must already be loaded, because its Id becomes the FamilyId that the add-member
            // page loads and edits by.
            var parameters = new FamilyAddMemberData
            {
                FamilyId = Item.Id
            };
            NavigationService.Navigate<FamilyAddMemberViewModel, FamilyAddMemberData>(parameters);
        }
    }
}
