/*
 * Tests the login page. A good login stores the session in Settings and opens the profile, a wrong
 * password shows an alert and stays on the page, and bad input shows messages under the fields
 * without any alert.
 */
using System.Linq;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.Profile;
using Xamarin.Forms;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class LoginTests
    {
        [Fact]
        public async System.Threading.Tasks.Task LoginStoresTheSessionAndOpensTheProfile()
        {
            var email = AppSession.Register("Luis", "Perez");
            // The device location is given as "latitude,longitude"; after login Settings hold
            // those two numbers and the address of that spot.
            var session = new AppSession(deviceLocation: "19.4352,-99.1412");
            // The user allowed the location before.
            await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

            var phone = session.LogIn(email);

            Assert.IsType<ProfilePage>(phone.FrontPage);
            // The profile is the only page on the stack, so login replaced the login page instead
            // of pushing over it.
            Assert.Single(phone.App.MainPage.Navigation.NavigationStack);
            Assert.False(string.IsNullOrEmpty(Settings.ApiAuthToken));
            Assert.True(Settings.UserId > 0);
            Assert.Equal("Luis Perez", Settings.FullName);
            Assert.Equal("en", Settings.ApplicationLanguage);
            Assert.Equal(19.4352, Settings.UserLatitude);
            Assert.Equal(-99.1412, Settings.UserLongitude);
            Assert.Equal("Palacio de Bellas Artes, Mexico City, Mexico", Settings.UserAddress);
            // The push subscription is written to the console with the user id that the login
            // stored.
            Assert.Contains($"[push] subscribed user {Settings.UserId}", session.Console);
        }

        [Fact]
        public void WrongPasswordShowsTheErrorAlertAndStays()
        {
            var email = AppSession.Register();

            var phone = new AppSession().LogIn(email, "Wrong1");

            Assert.Equal("Wrong e-mail or password.", phone.Alert?.Message);
            phone.Answer("OK");
            Assert.IsType<LoginPage>(phone.FrontPage);
            Assert.True(string.IsNullOrEmpty(Settings.ApiAuthToken));
        }

        /// <summary>
        /// Empty fields fail the required check on both. A malformed e-mail fails only the e-mail
        /// check, and the one-letter password raises no message.
        /// </summary>
        [Theory]
        [InlineData("", "", "This field is required", "This field is required")]
        [InlineData("not-an-email", "x", "Type a valid e-mail", null)]
        public void FormMistakesShowInTheirLabels(string email, string password, string emailError, string passwordError)
        {
            var phone = new AppSession().Start();
            phone.Type("E-mail", email);
            phone.Type("Password", password);

            phone.Tap("Log in");

            var page = phone.FrontPage;
            Assert.IsType<LoginPage>(page);
            Assert.Null(phone.Alert);
            Assert.Equal(emailError, Label(page, "Login_UsernameError"));
            Assert.Equal(passwordError, Label(page, "Login_PasswordError"));
        }

        /// <summary>
        /// Returns the label's text only while it is visible, so null means the error is hidden.
        /// </summary>
        internal static string Label(Page page, string name)
        {
            var label = page.FindByName<Label>(name);
            return label.IsVisible ? label.Text : null;
        }
    }
}
