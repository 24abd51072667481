/*
 * Tests the profile page that opens after login: saving the name and preferences, the errors of an
 * incomplete form, switching the app's language, and the advertise and contact links. Each test
 * registers a fresh account on the test server and reads back the view model, Settings, the
 * navigation stack or the session console.
 */
using System.Globalization;
using System.Linq;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.Resources;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.Views.EventDetail;
using QuasaNex.Mobile.Views.EventFinder;
using QuasaNex.Mobile.Views.Profile;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class ProfileTests
    {

        [Fact]
        public void SaveSendsNameAndPreferencesThenOpensTheEventFinder()
        {
            var session = new AppSession();
            var phone = session.LogIn(AppSession.Register("Rosa", "Gil"));
            // The surname given at registration is already in the form before any edit.
            Assert.Contains("[entry] Surname: Gil", phone.Render());
            phone.Type("[entry] Name", "Rosalia");
            AppSession.Pick(phone, "Audiences", "Students");
            AppSession.Pick(phone, "Categories", "Culture", "Food");

            phone.Tap("[button] Save");

            Assert.IsType<EventFinderPage>(phone.FrontPage);
            phone.Tap("[toolbar] profile");
            var profile = (ProfileViewModel)phone.FrontPage.BindingContext;
            Assert.Equal("Rosalia", profile.Name);
            // Selections come back as ids: Students is 3, Culture and Food are 2 and 4, and the
            // untouched language is still 1.
            Assert.Equal(new[] { 3 }, profile.Audiences.GetSelectedItems());
            Assert.Equal(new[] { 2, 4 }, profile.Categories.GetSelectedItems());
            Assert.Equal(new[] { 1 }, profile.Languages.GetSelectedItems());
        }

        [Fact]
        public void ProfileMistakesShowInTheirLabels()
        {
            var phone = new AppSession().LogIn(AppSession.Register());
            phone.Type("[entry] Name", "");
            phone.Type("[entry] Surname", "");

            phone.Tap("[button] Save");

            var page = phone.FrontPage;
            Assert.IsType<ProfilePage>(page);
            Assert.Equal("This field is required", LoginTests.Label(page, "Profile_NameError"));
            Assert.Equal("This field is required", LoginTests.Label(page, "Profile_SurnameError"));
            // No audience is picked on a fresh account, so the audience error shows, while the
            // language label stays hidden.
            Assert.Equal("Choose at least one option", LoginTests.Label(page, "Profile_AudiencesError"));
            Assert.Null(LoginTests.Label(page, "Profile_LanguagesError"));
        }

        [Fact]
        public void ChangingTheLanguageRebuildsTheProfileAndGoesOnInSpanish()
        {
            var phone = new AppSession().LogIn(AppSession.Register());
            var oldPage = phone.FrontPage;
            AppSession.Pick(phone, "Language", "Español");
            // An audience is picked too, since the save refuses an empty audience list, as the
            // test above shows.
            AppSession.Pick(phone, "Audiences", "Adults");
            AppSession.Pick(phone, "Categories", "Music");

            phone.Tap("[button] Save");

            Assert.Equal("es-MX", Settings.ApplicationLanguage);
            Assert.Equal(new CultureInfo("es-MX"), AppResources.Culture);
            var stack = phone.App.MainPage.Navigation.NavigationStack;
            // The old profile page is gone from the stack; a new ProfilePage at its root and the
            // finder in front carry the Spanish titles.
            Assert.DoesNotContain(oldPage, stack);
            Assert.Equal("Perfil", Assert.IsType<ProfilePage>(stack[0]).Title);
            Assert.Equal("Buscador de eventos", Assert.IsType<EventFinderPage>(phone.FrontPage).Title);
        }

        [Theory]
        [InlineData("Continue", true)]
        [InlineData("Cancel", false)]
        public void AdvertiseOpensTheAdvertiseUrlOnlyWhenConfirmed(string answer, bool opened)
        {
            var session = new AppSession();
            var phone = session.LogIn(AppSession.Register());

            phone.Tap("[toolbar] Advertiser");

            Assert.Equal("Do you want to advertise your event with us? You will leave the app.", phone.Alert?.Message);
            phone.Answer(answer);
            // Only Continue opens the advertise URL from Settings; both answers leave the profile
            // in front.
            Assert.Equal(opened, session.Console.Contains($"[browser] opened {Settings.BaseAdvertiseUrl}"));
            Assert.IsType<ProfilePage>(phone.FrontPage);
        }

        [Fact]
        public void ContactComposesAnEmailToSupport()
        {
            var session = new AppSession();
            var phone = session.LogIn(AppSession.Register());

            phone.Tap("[link] Contact us");

            // Contact us goes out as a mail line in the console with the support address and
            // subject.
            Assert.Contains("[mail] to: contact@support.example subject: QuasaNex contact", session.Console);
        }
    }
}
