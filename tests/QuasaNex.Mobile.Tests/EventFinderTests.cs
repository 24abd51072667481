/*
 * Drives the event finder map as a logged-in user: typing a location, moving the miles slider or
 * setting a date reruns the search, and the tests read the pins and visible region of the page's
 * _map. Further tests cover an address with no match, events at one spot, a pin's alert and the
 * bottom sheet's snapping.
 */
using System;
using System.Linq;
using QuasaNex.Mobile.Effects;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.Views.EventDetail;
using QuasaNex.Mobile.Views.EventFinder;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class EventFinderTests
    {
        internal static Phone OpenEventFinder(AppSession session)
        {
            var phone = session.LogIn(AppSession.Register());
            phone.Tap("[toolbar] map");
            Assert.IsType<EventFinderPage>(phone.FrontPage);
            return phone;
        }

        private static Map Map(Phone phone) => phone.FrontPage.FindByName<Map>("_map");

        /// <summary>
        /// Labels are sorted so the checks do not depend on the order in which pins were added.
        /// </summary>
        private static string[] Pins(Phone phone) => Map(phone).Pins.Select(p => p.Label).OrderBy(l => l).ToArray();

        [Fact]
        public void SearchesFollowTheLocationDateAndMiles()
        {
            var phone = OpenEventFinder(new AppSession());

            phone.Type("[entry] Location", "Madrid");
            Assert.Equal(new[] { "Alcala cervantine festival", "Flamenco show", "Jazz night at Sol", "Prado late opening", "Stadium tour" }, Pins(phone));
            var prado = Map(phone).Pins.Single(p => p.Label == "Prado late opening").Position;
            Assert.Equal((40.4138, -3.6921), (prado.Latitude, prado.Longitude));
            var region = Map(phone).VisibleRegion;
            // The region is centred on Madrid itself, not on any event, and its radius rounds to
            // 30 miles before the slider is moved.
            Assert.Equal((40.4168, -3.7038, 30d), (region.Center.Latitude, region.Center.Longitude, Math.Round(region.Radius.Miles)));

            phone.Type("[entry] Location", "Mexico City");
            Assert.Equal(new[] { "Ballet Folklorico", "Coyoacan craft market", "Mariachi at the Zocalo" }, Pins(phone));

            // The slider stays at 5 for the date changes below.
            phone.Set("[slider]", "5");
            Assert.Equal(new[] { "Ballet Folklorico", "Mariachi at the Zocalo" }, Pins(phone));
            Assert.Equal(5, Math.Round(Map(phone).VisibleRegion.Radius.Miles));

            // Only events on the chosen day are shown: two days on finds one event, five days and
            // a month on find none, and today finds some again.
            phone.Set("[date]", DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"));
            Assert.Equal(new[] { "Chapultepec picnic" }, Pins(phone));

            phone.Set("[date]", DateTime.Today.AddDays(5).ToString("yyyy-MM-dd"));
            Assert.Empty(Pins(phone));

            phone.Set("[date]", DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.NotEmpty(Pins(phone));
            phone.Set("[date]", DateTime.Today.AddMonths(1).ToString("yyyy-MM-dd"));
            Assert.Empty(Pins(phone));
        }

        [Fact]
        public void AnAddressWithNoMatchKeepsTheLastPlace()
        {
            var phone = OpenEventFinder(new AppSession());
            phone.Type("[entry] Location", "Mexico City");

            phone.Type("[entry] Location", "Atlantis");

            Assert.Equal(new[] { "Ballet Folklorico", "Coyoacan craft market", "Mariachi at the Zocalo" }, Pins(phone));
            // 19.4326 is the latitude of the earlier Mexico City search, so the failed lookup left
            // the region where it was.
            Assert.Equal(19.4326, Map(phone).VisibleRegion.Center.Latitude);
        }

        [Fact]
        public void EventsAtOneSpotAreSpreadApart()
        {
            var phone = OpenEventFinder(new AppSession());

            phone.Type("[entry] Location", "Times Square");

            var pins = Map(phone).Pins.Select(p => p.Position).ToList();
            Assert.Equal(2, pins.Count);
            Assert.NotEqual(pins[0], pins[1]);
            // Each pin's offset from the shared spot, summed over latitude and longitude, must lie
            // between 0.0001 and 0.001 degrees: moved off the spot, yet still beside it.
            Assert.All(pins, p => Assert.InRange(Math.Abs(p.Latitude - 40.7580) + Math.Abs(p.Longitude + 73.9855), 0.0001, 0.001));
        }

        [Theory]
        [InlineData("Detail", typeof(EventDetailPage))]
        [InlineData("Cancel", typeof(EventFinderPage))]
        public void APinShowsItsEventAndDetailOpensIt(string answer, Type page)
        {
            var session = new AppSession();
            var phone = OpenEventFinder(session);
            phone.Type("[entry] Location", "Mexico City");

            phone.Tap("[pin] Mariachi at the Zocalo");

            Assert.EndsWith(" - Mariachi at the Zocalo", phone.Alert?.Message);
            // ToShortTimeString of today at 19:00 gives "7:00 PM" in en-US, so the message begins
            // with that time and ends with the title.
            Assert.StartsWith(DateTime.Today.AddHours(19).ToShortTimeString(), phone.Alert.Message);
            phone.Answer(answer);
            Assert.IsType(page, phone.FrontPage);
            Assert.Equal(page == typeof(EventDetailPage), session.Console.Contains("[ad] interstitial ad shown"));
        }

        [Fact]
        public void TheSheetSnapsToTheNearestLockAndDismissesTooltips()
        {
            var phone = OpenEventFinder(new AppSession());
            var sheet = phone.FrontPage.FindByName<Frame>("bottomSheet");
            var slider = phone.FrontPage.FindByName<View>("millesSlider");
            phone.MainThread.Invoke(() => { TooltipEffect.SetShouldTriggerTooltip(slider, true); return true; });

            // Dragging the sheet up by 400 snaps it to the lock at half the screen height and
            // turns the slider's tooltip flag off.
            phone.Do($"drag {phone.Find("[sheet]")} -400");

            Assert.Equal(-Phone.ScreenHeight * 0.5, sheet.TranslationY);
            Assert.False(TooltipEffect.GetShouldTriggerTooltip(slider));

            // Dragging down 330 from the half-screen lock lands nearest the resting lock, so the
            // sheet returns to 0.
            phone.Do($"drag {phone.Find("[sheet]")} 330");

            Assert.Equal(0, sheet.TranslationY);
        }
    }
}
