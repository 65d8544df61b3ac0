/*
 * Collects the current password and a new password typed twice, then sends all three to the
 * authentication service. Each field setter re-evaluates the update command, which is enabled once
 * all three fields are non-empty. A successful update shows a success message and closes this view
 * model; a failure keeps it open and goes to HandleException.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Exceptions;
using Families.Core.Services.Authentication;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class UpdatePasswordViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;

        private string _newConfirmPassword;
        private string _currentPassword;
        private string _newPassword;
        private MvxAsyncCommand _updatePasswordCommand;

        public UpdatePasswordViewModel(IAuthenticationService authenticationService) 
            : base(null,null)
        {
            _authenticationService = authenticationService;
            _updatePasswordCommand = new MvxAsyncCommand(UpdatePasswordAsync, CanUpdatePassword);
        }

        /// <summary>
        /// The setters store the value and refresh only the command state; they raise no property
        /// change of their own.
        /// </summary>
        public string NewConfirmPassword
        {
            get { return _newConfirmPassword; }
            set
            {
                _newConfirmPassword = value;
                _updatePasswordCommand.RaiseCanExecuteChanged();
            }
        }

        public string CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                _currentPassword = value;
                _updatePasswordCommand.RaiseCanExecuteChanged();
            }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                _updatePasswordCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand UpdatePasswordCommand => _updatePasswordCommand;

        /// <summary>
        /// Only emptiness is tested here: two different new passwords still enable the command, and
        /// both are passed on to the service.
        /// </summary>
        private bool CanUpdatePassword()
        {
            return !string.IsNullOrEmpty(CurrentPassword) && !string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(NewConfirmPassword);
        }

        /// <summary>
        /// The close runs only after the success message completes; any exception skips both and
        /// leaves the page open.
        /// </summary>
        private async Task UpdatePasswordAsync()
        {
            try
            {
                await _authenticationService.UpdatePasswordAsync(_currentPassword, _newPassword, _newConfirmPassword);
                await ShowSuccess(TextSource.GetText("UpdatePassword_Success"));
                await NavigationService.Close(this);
            }
            catch (Exception ex)
            {
                await HandleException(ex);
            }
        }
    }
}
