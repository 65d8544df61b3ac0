/*
 * Tests the settings screens opened from Home. The notification level is set on the server, read
 * by the app, then changed from it. A password change and a contact message are each checked on
 * the Store.
 */
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.ViewModels;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>The member's settings, password and contact form, opened from Home.</summary>
    public class SettingsTests
    {
        [Fact]
        public async Task ChangeTheNotificationLevel()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            app.Store.SetNotificationLevel(me, "PARTIAL");
            await app.Do("run NavigateToView SettingsViewModel");
            var settings = app.Top<SettingsViewModel>();
            // The level is loaded after the screen shows, so it is polled until the server's
            // PARTIAL appears as Partial.
            await app.Until(() => settings.NotificationLevel == NotificationLevel.Partial);

            await app.Do("set NotificationLevel Disabled", "run UpdateNotificationLevel");

            // The enum value Disabled reaches the server as "DISABLED".
            Assert.Equal("DISABLED", me.NotificationLevel);
            Assert.False(settings.UpdateNotificationLevelCommand.CanExecute(null));
        }

        [Fact]
        public async Task ChangeThePasswordAndWriteToTheContact()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;

            await app.Do("run NavigateToView UpdatePasswordViewModel", "set CurrentPassword secret", "set NewPassword better", "set NewConfirmPassword better", "run UpdatePassword");
            // Top throws unless Home is on top again after the update.
            app.Top<HomeViewModel>();
            Assert.Equal("better", me.Password);

            await app.Do("run NavigateToView ContactViewModel", "set Object Hello", "set Message Thanks for the app", "run SendMessageToContact");
            await app.Until(() => app.Screen.Top is HomeViewModel);
            // The mail must include Ann's email and end with the subject and the message, joined
            // as "Hello: Thanks for the app".
            Assert.Contains(app.Store.Mails, m => m.Contains(me.Email) && m.EndsWith("Hello: Thanks for the app"));
        }
    }
}
