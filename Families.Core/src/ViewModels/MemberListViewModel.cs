/*
 * Backs the family member list: it loads pages of members from the relative service and offers
 * commands to open other lists and to invite a member by email, by typed code or by scanned QR
 * code. Every invite flow first collects input from a prompt or the scanner, then calls the
 * relative service, and shows a success message or hands the exception to HandleException. Only
 * the scan flow changes the loaded list: it appends the invited member to the shared _items
 * collection and opens that member's detail page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Families.Core.Exceptions;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using Families.Core.Utils;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    public class MemberListViewModel : ListViewModelBase<Member>
    {
        private readonly IRelativeService _relativeService;
        private readonly IMvxScanService _scanService;

        private readonly MvxCommand _navigateToFamilyListCommand;
        private readonly MvxCommand _navigateToInvitationsCommand;
        private readonly MvxAsyncCommand _inviteMemberByScanCommand;
        private readonly MvxAsyncCommand _inviteMemberByEmailCommand;
        private readonly MvxAsyncCommand _inviteMemberByCodeCommand;

        /// <summary>
        /// relativeService has no default value, so callers must pass it; passing null makes both
        /// services fall back to the MvvmCross container.
        /// </summary>
        public MemberListViewModel(IRelativeService relativeService, IMvxScanService scanService = null)
        {
            _relativeService = relativeService ?? Mvx.Resolve<IRelativeService>();
            _scanService = scanService ?? Mvx.Resolve<IMvxScanService>();

            _navigateToFamilyListCommand = new MvxCommand(NavigateToFamiliesPage);
            _navigateToInvitationsCommand = new MvxCommand(NavigateToInvitations);
            _inviteMemberByScanCommand = new MvxAsyncCommand(InviteMemberByScanAsync);
            _inviteMemberByEmailCommand = new MvxAsyncCommand(InviteMemberByEmailAsync);
            _inviteMemberByCodeCommand = new MvxAsyncCommand(InviteMemberByCodeAsync);
        }

        protected override Type DetailViewModelType => typeof(MemberDetailViewModel);

        public ICommand NavigateToFamiliesCommand => _navigateToFamilyListCommand;
        public ICommand NavigateToInvitationsCommand => _navigateToInvitationsCommand;
        public ICommand InviteMemberByScanCommand => _inviteMemberByScanCommand;
        public ICommand InviteMemberByEmailCommand => _inviteMemberByEmailCommand;
        public ICommand InviteMemberByCodeCommand => _inviteMemberByCodeCommand;

        /// <summary>
        /// The fault-only continuation reports a failed page load through OnGetItemsFailed, but the
        /// original task is returned, so the base list still awaits the same result and sees the
        /// same fault.
        /// </summary>
        protected override Task<PaginationResult<Member>> GetItemsAsync(int pageIndex, int pageSize)
        {
            Task<PaginationResult<Member>> task = _relativeService.GetMembersAsync<Member>(null, pageIndex: pageIndex, pageSize: pageSize);
            task.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);
            return task;
        }

        /// <summary>
        /// The entity is cast to Member to read its name, so a non-Member entity throws
        /// InvalidCastException here. IsMe is always false because this list opens other people's
        /// pages.
        /// </summary>
        protected override void NavigateToDetail(IEntity entity)
        {
            var param = new MemberDetailData { IsMe = false, ItemIdentifier = entity.Id, Name = ((Member) entity).Name };
            NavigationService.Navigate(DetailViewModelType, param);
        }

        private void NavigateToFamiliesPage()
        {
            NavigationService.Navigate<FamilyListViewModel>();
        }

        private void NavigateToInvitations()
        {
            NavigationService.Navigate<InvitationListViewModel>();
        }

        /// <summary>
        /// Cancelling the prompt returns before any service call. A failed invite is reported
        /// through HandleException instead of the success message.
        /// </summary>
        private async Task InviteMemberByEmailAsync()
        {
            PromptConfig config = new PromptConfig
            {
                Message = TextSource.GetText("InviteByEmail_Text"), 
                OnTextChanged = (PromptTextChangedArgs args) => { bool isValid = RegexUtils.IsValidEmail(args.Value); }
            };

            PromptResult result = await base.DialogService.PromptAsync(config);

            if (!result.Ok)
                return;

            try
            {
                await _relativeService.InviteByEmailAsync(result.Text);
                await ShowSuccess(TextSource.GetText("InviteByEmail_Success"));
            }
            catch (Exception ex)
            {
                await HandleException(ex);
            }
        }

        /// <summary>
        /// The scanner, the type check and the invite all run inside one try, so a failure at any
        /// step goes to HandleException.
        /// </summary>
        private async Task InviteMemberByScanAsync()
        {
            Plugins.BarCodeScanner.Models.QrCode code;

            try
            {
                code = await _scanService.ScanInvitationCodeAsync(null);

                // A null result from the scanner ends the flow without any message.
                if(code == null)
                    return;

                // Only codes of type Member are accepted; any other type shows an error and
                // nothing is sent.
                if (code.Type != Plugins.BarCodeScanner.Models.QrCodeType.Member)
                {
                    await ShowError(TextSource.GetText("InviteByScan_InvalidCode"));
                    return;
                }

                Member member = await _relativeService.InviteByCodeAsync(code.Code);
                await ShowSuccess(TextSource.GetText("InviteByScan_Success"));

                // The member is added only when no loaded item has the same Id, so inviting
                // someone already on screen leaves a single entry.
                if (_items.FirstOrDefault(m => m.Id == member.Id) == null)
                {
                    _items.Add(member);
                }

                NavigateToDetail(member);


            }catch (Exception ex)
            {
                await HandleException(ex);
            }
        }

        /// <summary>
        /// Only FamiliesApiRequestException is caught here; any other exception thrown by the
        /// invite call leaves this method and reaches the command.
        /// </summary>
        private async Task InviteMemberByCodeAsync()
        {
            PromptConfig config = new PromptConfig
            {
                Message = TextSource.GetText("InviteByCode_Text"),
            };

            PromptResult result = await base.DialogService.PromptAsync(config);

            if (!result.Ok)
                return;

            try
            {
                await _relativeService.InviteByCodeAsync(result.Text);
                await ShowSuccess(TextSource.GetText("InviteByCode_Success"));
            }
            catch (FamiliesApiRequestException ex)
            {
                await HandleException(ex);
            }
        }
    }
}
