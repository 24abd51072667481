/*
 * The first screen depends on whether a login is saved from an earlier run. Signed out, the app
 * shows the login page inside a NavigationPage; after a login, a second start opens the profile
 * filled with the name and surname stored on the server.
 */
using System.Linq;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.ViewModels.Login;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.Profile;
using Xamarin.Forms;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void SignedOutStartShowsTheLoginPage()
        {
            var phone = new AppSession().Start();

            var navigation = Assert.IsType<NavigationPage>(phone.App.MainPage);
            // MainPage must be a NavigationPage with the login page as its current page, bound to
            // a LoginViewModel.
            var page = Assert.IsType<LoginPage>(navigation.CurrentPage);
            Assert.IsType<LoginViewModel>(page.BindingContext);
            Assert.Contains("[button] Log in", phone.Render());
        }

        [Fact]
        public void SecondStartAfterLoginShowsTheProfileFilledFromTheServer()
        {
            var email = AppSession.Register("Marta", "Ruiz");
            var session = new AppSession();
            session.LogIn(email);

            // A second Start on the same session reuses the login saved by LogIn, so it skips the
            // login page.
            var phone = session.Start();

            var page = Assert.IsType<ProfilePage>(phone.FrontPage);
            var profile = Assert.IsType<ProfileViewModel>(page.BindingContext);
            Assert.Equal("Marta", profile.Name);
            Assert.Equal("Ruiz", profile.Surname);
            Assert.Contains("[entry] Name: Marta", phone.Render());
            // The console line shows that app analytics were started during this start-up.
            Assert.Contains("[appcenter] started", session.Console);
        }
    }
}
