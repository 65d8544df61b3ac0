/*
 * Lets the user write a message with a subject and a body and send it through the contact service.
 * The send command is enabled only while both texts are non-empty. It reports success with a toast
 * and then closes this view. Any failure is shown by the shared exception handler and the view
 * stays open.
 */
using Families.Core.Services.Contact;
using MvvmCross.Core.ViewModels;
using ReactiveUI;
using System;
using System.Windows.Input;

namespace Families.Core.ViewModels
{
    public class ContactViewModel : ViewModelBase
    {
        private readonly IContactService _contactService;
        private string _object;
        private string _message;
        private readonly ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> _sendMessageToContactCommand;

        public ContactViewModel(IContactService contactService)
        {
            _contactService = contactService;

            // WhenAnyValue calls CanSendMessage again on every change of Object or Message, so the
            // command's enabled state follows the text as it is typed.
            var canSendMessage = this.WhenAnyValue(vm => vm.Object, vm => vm.Message,
                                             CanSendMessage);
            _sendMessageToContactCommand = ReactiveCommand.CreateFromTask(SendMessageToContactAsync, canSendMessage);
        }

        public string Object { get => _object; set => SetProperty(ref _object, value); }

        public string Message { get => _message; set => SetProperty(ref _message, value); }

        public ICommand SendMessageToContactCommand => _sendMessageToContactCommand;

        /// <summary>
        /// Both texts must be non-null and non-empty, so a subject with no body keeps the command
        /// disabled.
        /// </summary>
        private bool CanSendMessage(string objectMessage, string message) => !string.IsNullOrEmpty(objectMessage) && !string.IsNullOrEmpty(message);

        private async System.Threading.Tasks.Task SendMessageToContactAsync()
        {
            try
            {
                await _contactService.SendMessage(_object, _message);
                // ShowSuccess waits out the toast's two seconds, so the view closes only after the
                // confirmation has been displayed.
                await ShowSuccess(TextSource.GetText("SendMessage_Success"));
                await NavigationService.Close(this);
            }
            catch (Exception exception)
            {
                await HandleException(exception);
            }
        }
    }
}
