/*
 * Lists the user's families page by page and opens FamilyDetailViewModel for a chosen one.
 * CreateFamilyCommand prompts for a name, creates the family through the relative service, appends
 * it to the list and opens its detail page. Messenger subscriptions keep the list current: a
 * FamilyDeletedMessage removes the family with the same Id, and a DisconnectMessage empties the
 * list.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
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

namespace Families.Core.ViewModels
{
    public class FamilyListViewModel : ListViewModelBase<Family>
    {
        private readonly IRelativeService _relativeService;
        private MvxSubscriptionToken _familyDeletedSubscription;
        private readonly MvxSubscriptionToken _disconnectSubscription;
        private readonly MvxAsyncCommand _createFamilyCommand;

        public FamilyListViewModel(IRelativeService relativeService)
        {
            _relativeService = relativeService ?? Mvx.Resolve<IRelativeService>();
            // The lambda passes no argument, so the default create prompt is built.
            _createFamilyCommand = new MvxAsyncCommand(() => CreateFamilyAsync());
            _familyDeletedSubscription = Messenger.SubscribeOnMainThread<FamilyDeletedMessage>(OnFamilyDeleted);
            _disconnectSubscription = Messenger.SubscribeOnMainThread<DisconnectMessage>(OnDisconnectMessageReceived);
        }

        protected override Type DetailViewModelType
        {
            get { return typeof(FamilyDetailViewModel); }
        }

        public ICommand CreateFamilyCommand
        {
            get { return _createFamilyCommand; }
        }

        protected override Task<PaginationResult<Family>> GetItemsAsync(int pageIndex, int pageSize)
        {
            Task<PaginationResult<Family>> getItemsTask = _relativeService.GetFamiliesAsync(pageIndex, pageSize);
            // On a faulted fetch the continuation reports the error, and the same task is still
            // returned to the paging code.
            getItemsTask.ContinueWith(OnGetItemsFailed, TaskContinuationOptions.OnlyOnFaulted);
            return getItemsTask;
        }

        /// <summary>
        /// The cast throws for any entity that is not a Family. The name is passed so the detail
        /// title can show before the family loads.
        /// </summary>
        protected override void NavigateToDetail(IEntity entity)
        {
            var detailData = new FamilyDetailData
            {
                ItemIdentifier = entity.Id,
                Name = ((Family)entity).Name
            };
            NavigationService.Navigate(DetailViewModelType, detailData);
        }

        /// <summary>
        /// Waits one second after the prompt closes, then returns null if the user cancelled. On
        /// success the family is added to _items and its detail page opens. On failure the error is
        /// handled, and after two seconds the method calls itself with a fresh prompt, so it
        /// repeats until a create succeeds or the user cancels.
        /// </summary>
        private async Task<Family> CreateFamilyAsync(PromptConfig promptConfig = null)
        {
            if (promptConfig == null)
            {
                promptConfig = GetCreateFamilyPromptConfig();
            }
            PromptResult promptResult = await DialogService.PromptAsync(promptConfig);
            await Task.Delay(1000);
            
            if (!promptResult.Ok)
            {
                return null;
            }

            try
            {
                Family createdFamily = await _relativeService.CreateFamilyAsync(promptResult.Text);
                _items.Add(createdFamily);
                NavigateToDetail(createdFamily);
                return createdFamily;
            }
            catch (Exception ex)
            {
                await HandleException(ex);
                await Task.Delay(2000);
                return await CreateFamilyAsync();
            }
        }

        private PromptConfig GetCreateFamilyPromptConfig()
        {
            var promptConfig = new PromptConfig
            {
                CancelText = TextSource.GetText("CreateFamily_Cancel"),
                Message = TextSource.GetText("CreateFamily_Message"),
                OkText = TextSource.GetText("CreateFamily_Create"),
                Placeholder = TextSource.GetText("CreateFamily_Placeholder"),
                OnTextChanged = args =>
                {
                    // Empty text marks the input invalid. Any other text leaves IsValid as it was.
                    if (string.IsNullOrEmpty(args.Value))
                    {
                        args.IsValid = false;
                    }
                }
            };
            return promptConfig;
        }

        private void OnFamilyDeleted(FamilyDeletedMessage familyDeletedMessage)
        {
            // Families are matched by Id, since the message's family object need not be the one
            // held in the list. If none matches, nothing changes.
            var deletedFamily = _items.FirstOrDefault(family => family.Id == familyDeletedMessage.DeletedFamily.Id);
            if (deletedFamily != null)
            {
                TraceHelper.ShowDiagnostic(this, string.Format("Removing family {0} from the list", familyDeletedMessage));
                _items.Remove(deletedFamily);
            }
        }

        private void OnDisconnectMessageReceived(DisconnectMessage obj)
        {
            _items.Clear(false);
        }
    }
}
