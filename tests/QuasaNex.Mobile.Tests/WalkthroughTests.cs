/*
 * The walkthrough tour is offered after login when the session is built with askForDemo. Accepting
 * it shows one tooltip at a time on the profile page and then on the event finder, and each
 * tooltip moves on when its element is used. After the final drag of the panel, no tooltip
 * remains. Declining with "Don't show" shows a tip instead of the tour and stops the question
 * until sign-out sets it again. Tooltip reads the single rendered line tagged "<< tooltip:" and
 * returns null when none is shown.
 */
using System.Linq;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.Views.EventFinder;
using QuasaNex.Mobile.Views.Profile;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class WalkthroughTests
    {
        /// <summary>
        /// The tooltip shown on the screen now, as "element << tooltip: text".
        /// </summary>
        private static string Tooltip(Phone phone) =>
            phone.Render().Split('\n').SingleOrDefault(l => l.Contains("<< tooltip:"))?.Trim();


        [Fact]
        public void TheTourShowsEachTooltipAsItsElementIsUsed()
        {
            var phone = new AppSession(askForDemo: true).LogIn(AppSession.Register());
            Assert.Equal("Would you like a short tour of the app?", phone.Alert?.Message);

            // Answering "Sure" turns on ShouldShowWalkthrough and shows the first tooltip, on the
            // Language button.
            phone.Answer("Sure");

            Assert.True(Settings.ShouldShowWalkthrough);
            Assert.EndsWith("[button] Language   << tooltip: Choose your language", Tooltip(phone));
            phone.Tap("[button] Language");
            // Opening the Language popup and closing it with Continue is enough to move the
            // tooltip to Audiences.
            phone.Tap("[button] Continue");
            Assert.EndsWith("[button] Audiences   << tooltip: Choose who the events are for", Tooltip(phone));
            AppSession.Pick(phone, "Audiences", "Adults");
            Assert.Contains("[button] Categories", Tooltip(phone));
            AppSession.Pick(phone, "Categories", "Food");
            Assert.Contains("[button] Save", Tooltip(phone));

            phone.Tap("[button] Save");

            Assert.IsType<EventFinderPage>(phone.FrontPage);
            Assert.EndsWith("[sheet] drag to move (at rest)   << tooltip: Swipe the panel up to see the search", Tooltip(phone));
            // A negative offset drags the sheet upward, opening the search panel and moving the
            // tooltip to the Location entry.
            phone.Do($"drag {phone.Find("[sheet]")} -400");
            Assert.Contains("[entry] Location", Tooltip(phone));
            phone.Type("[entry] Location", "Madrid");
            Assert.Contains("[date]", Tooltip(phone));
            // Tomorrow's date is set in the yyyy-MM-dd format that the date field takes.
            phone.Set("[date]", System.DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Contains("[slider]", Tooltip(phone));
            phone.Set("[slider]", "20");
            Assert.Contains("Drag this handle to move the panel", Tooltip(phone));
            // Dragging the sheet back down by 365 ends the tour, so no tooltip is left.
            phone.Do($"drag {phone.Find("[sheet]")} 365");
            Assert.Null(Tooltip(phone));
        }

        [Fact]
        public void DontShowGivesTheTipAndTheTourIsNotAskedAgainUntilSignOut()
        {
            var session = new AppSession(askForDemo: true);
            var phone = session.LogIn(AppSession.Register());

            phone.Answer("Don't show this message again");

            Assert.Equal("You can sign out and in again to see the tour.", phone.Alert?.Message);
            phone.Answer("OK");
            Assert.Null(Tooltip(phone));
            Assert.False(Settings.ShouldAskForDemo);
            // After "Don't show", a new start goes straight to the profile without asking about
            // the tour.
            phone = session.Start();
            Assert.IsType<ProfilePage>(phone.FrontPage);
            Assert.Null(phone.Alert);

            phone.Tap("[toolbar] signout");
            // Signing out turns ShouldAskForDemo back on, so the next login offers the tour again.
            Assert.True(Settings.ShouldAskForDemo);
        }
    }
}
