/*
 * Sign-out is tested from the profile page and again after first moving to the event finder.
 * Either way it must leave a lone login page, clear the saved token and make the next start open
 * on login.
 */
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Views.EventFinder;
using QuasaNex.Mobile.Views.Login;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class SignOutTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SignOutLeavesTheLoginPageAloneAndTheNextStartThere(bool fromEventFinder)
        {
            var session = new AppSession();
            var phone = session.LogIn(AppSession.Register());
            if (fromEventFinder)
            {
                phone.Tap("[toolbar] map");
                Assert.IsType<EventFinderPage>(phone.FrontPage);
            }

            phone.Tap("[toolbar] signout");

            Assert.IsType<LoginPage>(phone.FrontPage);
            // Single proves that no earlier page stays under the login page, so Back cannot lead
            // into the signed-out app.
            Assert.Single(phone.App.MainPage.Navigation.NavigationStack);
            Assert.Equal(string.Empty, Settings.ApiAuthToken);
            // A fresh Start on the same session lands on login, because the cleared token is what
            // is read at startup.
            Assert.IsType<LoginPage>(session.Start().FrontPage);
        }
    }
}
