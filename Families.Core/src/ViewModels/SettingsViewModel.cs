/*
 * Lets the user change their notification level. Start loads the profile and copies its level into
 * the bound property. The update command is enabled only while a profile is loaded and the chosen
 * level differs from it. A successful update writes the new level back to the cached profile.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Families.Core.Exceptions;
using Families.Core.Models;
using Families.Core.Services.Authentication;
using MvvmCross.Core.ViewModels;

namespace Families.Core.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private Profil _profil;
        private NotificationLevel _notificationLevel;
        private readonly MvxAsyncCommand _updateNotificationLevelCommand;

        /// <summary>
        /// Both base constructor arguments are passed as null.
        /// </summary>
        public SettingsViewModel(IAuthenticationService authenticationService) 
            : base(null,null)
        {
            _authenticationService = authenticationService;
            _updateNotificationLevelCommand = new MvxAsyncCommand(() => UpdateNotificationLevelAsync(), CanUpdateNotificationLevel);
        }

        public NotificationLevel NotificationLevel
        {
            get { return _notificationLevel; }
            // Every set re-evaluates the command, so choosing a different level enables it and
            // choosing the stored one again disables it.
            set
            {
                SetProperty(ref _notificationLevel, value);
                _updateNotificationLevelCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand UpdateNotificationLevelCommand => _updateNotificationLevelCommand;

        /// <summary>
        /// The cached profile is changed only after the service call succeeds; on failure it keeps
        /// the old level and the error goes to HandleException.
        /// </summary>
        private async Task UpdateNotificationLevelAsync()
        {
            try
            {
                await _authenticationService.UpdateNotificationLevel(_notificationLevel);
                _profil.NotificationLevel = _notificationLevel;
            }
            catch (Exception ex)
            {
                await HandleException(ex);
            }
        }

        /// <summary>
        /// Before Start has loaded the profile, or after loading failed, _profil is null and the
        /// command stays disabled.
        /// </summary>
        private bool CanUpdateNotificationLevel()
        {
            return _profil != null && _notificationLevel != _profil.NotificationLevel;
        }

        /// <summary>
        /// async void: the base Start runs first, then the profile is loaded.
        /// </summary>
        public override async void Start()
        {
            base.Start();

            try
            {
                _profil = await _authenticationService.GetProfilAsync();
                // This goes through the property setter, so the command is re-evaluated and stays
                // disabled because the two levels are now equal.
                NotificationLevel = _profil.NotificationLevel;

            }
            catch (Exception ex)
            {
                await HandleException(ex);
            }
        }
    }
}
