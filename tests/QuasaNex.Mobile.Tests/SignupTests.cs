/*
 * These tests cover the signup page, which is reached from login through OpenSignup and filled
 * through Fill and AppSession.Pick. They check a full sign-up by reading the stored preferences
 * back from the server over HTTP. They also check error labels, pickers whose lists failed to
 * load, a duplicate address, Back, and the multiselect popup. The popup behaviour covers ticking
 * rows, the Select all row, and the language picker keeping a single choice.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using QuasaNex.Mobile.Controls;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.ViewModels.Signup;
using QuasaNex.Mobile.Views.Login;
using QuasaNex.Mobile.Views.Signup;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class SignupTests
    {
        /// <summary>
        /// Starts the app signed out, taps "Create account" and asserts that the signup page is in
        /// front before handing back the phone.
        /// </summary>
        private static Phone OpenSignup(AppSession session)
        {
            var phone = session.Start();
            phone.Tap("Create account");
            Assert.IsType<SignupPage>(phone.FrontPage);
            return phone;
        }

        /// <summary>
        /// Fills the name, surname and password fields with fixed values; the confirmation defaults
        /// to the same password, so it only mismatches when a caller passes something else.
        /// </summary>
        private static void Fill(Phone phone, string email, string confirmation = "Secret1")
        {
            phone.Type("[entry] Name", "Eva");
            phone.Type("[entry] Surname", "Diaz");
            phone.Type("[entry] E-mail", email);
            phone.Type("[entry] Password", "Secret1");
            phone.Type("[entry] Confirm password", confirmation);
        }


        [Fact]
        public async System.Threading.Tasks.Task SignupCreatesTheAccountSavesPreferencesAndReturnsToLogin()
        {
            var session = new AppSession();
            var phone = OpenSignup(session);
            var signup = (SignupViewModel)phone.FrontPage.BindingContext;
            // The pickers load 2 languages, 3 audiences and 4 categories when the page opens.
            Assert.Equal(new[] { 2, 3, 4 }, new[] { signup.Languages.Count, signup.Audiences.Count, signup.Categories.Count });
            // The "N" format gives 32 hex digits with no hyphens, so each run signs up a new
            // address and never hits the already-exists alert.
            var email = $"eva.{System.Guid.NewGuid():N}@mail.example";
            Fill(phone, email);
            AppSession.Pick(phone, "Language", "Español");
            AppSession.Pick(phone, "Audiences", "Adults");
            AppSession.Pick(phone, "Categories", "Music", "Food");

            phone.Tap("[button] Sign up");

            Assert.IsType<LoginPage>(phone.FrontPage);
            Assert.DoesNotContain(phone.App.MainPage.Navigation.NavigationStack, p => p is SignupPage);
            // Choosing Español in the Language picker stores "es-MX" as the application language.
            Assert.Equal("es-MX", Settings.ApplicationLanguage);
            using var client = new HttpClient();
            // Reads the preferences back with the token left in Settings after sign-up, so the
            // check goes through the server and not the view model.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.ApiAuthToken);
            var preferences = await client.GetFromJsonAsync<System.Text.Json.JsonElement>($"{AppSession.Server}/api/services/app/UserPreference/GetPreferences");
            // Music and Food come back as category ids 1 and 4, and Adults as audience id 2.
            Assert.Equal("[1,4]", preferences.GetProperty("result").GetProperty("categories").GetRawText());
            Assert.Equal("[2]", preferences.GetProperty("result").GetProperty("audiences").GetRawText());
        }

        [Fact]
        public void SignupMistakesShowInTheirLabels()
        {
            // Name and surname stay empty, the e-mail has no domain, and the confirmation differs
            // from the password.
            var phone = OpenSignup(new AppSession());
            phone.Type("[entry] E-mail", "eva");
            phone.Type("[entry] Password", "Secret1");
            phone.Type("[entry] Confirm password", "Other1");

            phone.Tap("[button] Sign up");

            var page = phone.FrontPage;
            Assert.IsType<SignupPage>(page);
            Assert.Equal("This field is required", LoginTests.Label(page, "Signup_NameError"));
            Assert.Equal("Type a valid e-mail", LoginTests.Label(page, "Signup_UsernameError"));
            // The password itself is acceptable, so only its confirmation gets an error.
            Assert.Null(LoginTests.Label(page, "Signup_PasswordError"));
            Assert.Equal("The passwords do not match", LoginTests.Label(page, "Signup_ConfirmPasswordError"));
            Assert.Equal("Choose at least one option", LoginTests.Label(page, "Signup_LanguagesError"));
            Assert.Equal("Choose at least one option", LoginTests.Label(page, "Signup_CategoriesError"));
        }

        [Fact]
        public void PickersThatFailedToLoadOpenEmptyAndAskForAChoice()
        {
            var session = new AppSession();
            // Pointing the API at a bad path before the page opens makes the picker lists fail to
            // load.
            Settings.ApiServer = AppSession.Server + "/unreachable";
            var phone = OpenSignup(session);
            Fill(phone, "eva@mail.example");

            // Pick with no labels opens Audiences and confirms it empty, which still counts as no
            // choice.
            AppSession.Pick(phone, "Audiences");
            phone.Tap("[button] Sign up");

            var page = phone.FrontPage;
            Assert.IsType<SignupPage>(page);
            Assert.Equal("Choose at least one option", LoginTests.Label(page, "Signup_AudiencesError"));
            Assert.Equal("Choose at least one option", LoginTests.Label(page, "Signup_LanguagesError"));
        }

        [Fact]
        public void AnEmailAlreadyRegisteredIsRefused()
        {
            var phone = OpenSignup(new AppSession());
            // Register returns an address that already has an account, so the server refuses the
            // sign-up.
            Fill(phone, AppSession.Register());
            AppSession.Pick(phone, "Language", "English");
            AppSession.Pick(phone, "Audiences", "Families");
            AppSession.Pick(phone, "Categories", "Sports");

            phone.Tap("[button] Sign up");

            Assert.Equal("An account with this e-mail already exists.", phone.Alert?.Message);
            phone.Answer("OK");
            Assert.IsType<SignupPage>(phone.FrontPage);
        }

        [Fact]
        public void BackReturnsToLogin()
        {
            var phone = OpenSignup(new AppSession());

            phone.Tap("[link] Back");

            Assert.IsType<LoginPage>(phone.FrontPage);
        }

        [Fact]
        public void MultiselectPopupTicksRowsSelectsAllAndKeepsOneLanguage()
        {
            var phone = OpenSignup(new AppSession());
            var signup = (SignupViewModel)phone.FrontPage.BindingContext;

            phone.Tap("[button] Audiences");
            Assert.IsType<CustomPupUp>(phone.FrontPage);
            // The first row under the popup header is Select all, starting unticked.
            Assert.StartsWith("[row] [ ] Select all", phone.Render().Split('\n')[1].Substring(5));
            phone.Tap("[row] [ ] Select all");
            Assert.Contains("[row] [x] Students", phone.Render());
            // Unticking one row after Select all also clears the Select all tick.
            phone.Tap("[row] [x] Adults");
            Assert.Contains("[row] [ ] Select all", phone.Render());
            // A "back" gesture does not close the popup; only Continue returns to the signup page.
            phone.Do("back");
            Assert.IsType<CustomPupUp>(phone.FrontPage);
            phone.Tap("[button] Continue");
            Assert.IsType<SignupPage>(phone.FrontPage);
            // Students and the third audience stay selected as ids 1 and 3, and Adults (id 2) is
            // dropped.
            Assert.Equal(new[] { 1, 3 }, signup.Audiences.GetSelectedItems());

            // Picking two languages leaves only one selected, id 2, and the language popup has no
            // Select all row.
            AppSession.Pick(phone, "Language", "English", "Español");
            phone.Tap("[button] Language");
            Assert.DoesNotContain("Select all", phone.Render());
            Assert.Equal(new[] { 2 }, signup.Languages.GetSelectedItems());
        }
    }
}
