/*
 * Signs a member out and back in through the view models. It also checks that a second start on
 * the same device reuses the stored session, and that server refusals reach the user as toasts.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Families.Core.Models;
using Families.Core.Services.Storage;
using Families.Core.ViewModels;
using MvvmCross.Platform;
using Xunit;

namespace FamiliesPhotos.Tests
{
    /// <summary>Registering, signing in and out, and the session a start finds.</summary>
    public class AccountTests
    {
        [Fact]
        public async Task RegisterSignOutAndSignIn()
        {
            var (app, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = app;
            Assert.Equal("Ann", app.Top<HomeViewModel>().CurrentUser.Name);

            // Disconnect asks for confirmation, and answer 1 goes through with it, so the stored
            // Token is gone afterwards.
            await app.Do("run Disconnect", "answer 1");
            app.Top<LoginViewModel>();
            Assert.Null(await Mvx.Resolve<IStorageService>().LoadObjectFromStoreAsync<ConnectionContext>("Token"));

            await app.Do($"set Email {me.Email}", "set Password secret", "run Login");
            var home = app.Top<HomeViewModel>();
            // CurrentUser is not set at once when Home opens, so the test waits for it.
            await app.Until(() => home.CurrentUser != null);
            Assert.Equal(me.Id, home.CurrentUser.Id);
        }

        [Fact]
        public async Task AStartWithAStoredSessionOpensHome()
        {
            var (first, me) = await PhotoApp.SignedInAsync("Ann");
            await using var _ = first;

            // A second app on the first app's Device finds the stored session and opens Home for
            // the same member.
            await using var second = await PhotoApp.StartAsync(first.Device);

            var home = second.Top<HomeViewModel>();
            await second.Until(() => home.CurrentUser != null);
            Assert.Equal(me.Id, home.CurrentUser.Id);
        }

        [Fact]
        public async Task TheServersMessageIsShown()
        {
            await using var app = await PhotoApp.StartAsync();

            await app.Do("set Email nobody@example.org", "set Password wrong", "run Login");
            // Several faults in one form: the first is shown.
            await app.Do("set Email someone@example.org", "set Password", "set UserName", "run Register");

            app.Top<LoginViewModel>();
            // Exactly these two toasts appear: Bad credentials from the login, and the first fault
            // of the register form.
            Assert.Equal(new[] { "Bad credentials", "A user name is required" }, UserDialogs.Toasts);
        }
    }
}
