/*
 * Lists pending invitations and lets the user accept or refuse each one after a confirmation that
 * names the poster. Accepting and refusing follow the same path: confirm, call the invitation
 * service with the invitation Id, remove the item from the list and show a success message.
 * Declining the confirmation does nothing. A failing service call leaves the item in the list and
 * goes to HandleException.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Helpers;
using Families.Core.Models;
using Families.Core.Services.Invitation;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class InvitationListViewModel : ListViewModelBase<NotificationInvitation>
    {
        private readonly IInvitationService _invitationService;
        private readonly MvxAsyncCommand<NotificationInvitation> _acceptInvitationCommand;
        private readonly MvxAsyncCommand<NotificationInvitation> _refuseInvitationCommand;

        public InvitationListViewModel(IInvitationService invitationService)
        {
            _invitationService = invitationService;
            _acceptInvitationCommand = new MvxAsyncCommand<NotificationInvitation>(AcceptInvitationAsync);
            _refuseInvitationCommand = new MvxAsyncCommand<NotificationInvitation>(RefuseInvitationAsync);
        }

        /// <summary>
        /// The item is removed from _items only after DeclineInvitationAsync completes without
        /// throwing.
        /// </summary>
        private async Task RefuseInvitationAsync(NotificationInvitation arg)
        {
            string message = string.Format(this.GetLocalizedText("RefuseInvitation_Confirm"), arg.Poster.Name);
            if (await DialogService.ConfirmAsync(message))
            {
                try
                {
                    await _invitationService.DeclineInvitationAsync(arg.Id);
                    _items.Remove(arg);
                    await ShowSuccess(string.Format(TextSource.GetText("RefuseInvitation_Success"), arg.Poster.Name));
                }
                catch (Exception e)
                {
                    await HandleException(e);
                }
            }
        }

        private async Task AcceptInvitationAsync(NotificationInvitation arg)
        {
            string message = string.Format(this.GetLocalizedText("AcceptInvitation_Confirm"), arg.Poster.Name);
            if (await DialogService.ConfirmAsync(message))
            {
                try
                {
                    await _invitationService.AcceptInvitationAsync(arg.Id);
                    _items.Remove(arg);
                    await ShowSuccess(string.Format(TextSource.GetText("AcceptInvitation_Success"), arg.Poster.Name));
                }
                catch (Exception e)
                {
                    await HandleException(e);
                }
            }
        }

        protected override Type DetailViewModelType
        {
            // Reading this property always throws NotSupportedException, because invitations have
            // no detail page.
            get { throw new NotSupportedException("There is not detail view for invitations"); }
        }

        public ICommand AcceptInvitationCommand
        {
            get { return _acceptInvitationCommand; }
        }

        public ICommand RefuseInvitationCommand
        {
            get { return _refuseInvitationCommand; }
        }

        /// <summary>
        /// pageIndex and pageSize are not passed on, so every call asks the service for the whole
        /// set of invitations.
        /// </summary>
        protected override Task<PaginationResult<NotificationInvitation>> GetItemsAsync(int pageIndex, int pageSize)
        {
            return _invitationService.GetInvitationsAsync();
        }
    }
}
