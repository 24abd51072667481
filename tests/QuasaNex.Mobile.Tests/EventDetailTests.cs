/*
 * Checks the event detail page as a user reaches it: from a fresh session and account, the user
 * types a place in the finder, taps an event's pin and answers Detail in the pin's alert. The
 * tests then read the page's view model and rendered text, the map named _map, the phone's
 * calendar, and the session console where the app's browser and calendar services write their
 * lines.
 */
using System;
using System.Globalization;
using System.Linq;
using QuasaNex.Mobile.Host;
using QuasaNex.Mobile.ViewModels.EventDetail;
using QuasaNex.Mobile.Views.EventDetail;
using QuasaNex.Mobile.Views.EventFinder;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace QuasaNex.Mobile.Tests
{
    public class EventDetailTests
    {
        private static Phone OpenDetail(AppSession session, string place, string title)
        {
            var phone = EventFinderTests.OpenEventFinder(session);
            phone.Type("[entry] Location", place);
            phone.Tap($"[pin] {title}");
            phone.Answer("Detail");
            Assert.IsType<EventDetailPage>(phone.FrontPage);
            return phone;
        }

        [Fact]
        public void DetailShowsTheEventItsImageLinkAndMapAndGoesBackToTheMap()
        {
            var phone = OpenDetail(new AppSession(), "Mexico City", "Mariachi at the Zocalo");
            var detail = (EventDetailViewModel)phone.FrontPage.BindingContext;
            var today = DateTime.Today;

            // Day is the first three letters of today's day name in en-US, which the test module
            // sets as the default culture; on a Wednesday that is "Wed".
            Assert.Equal(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(today.DayOfWeek).Substring(0, 3), detail.Day);
            Assert.Equal(today.Day.ToString(), detail.DayNumber);
            // The sample events fall today at 19:00, so Time reads "07:00 PM" under the "hh:mm tt"
            // format.
            Assert.Equal(today.AddHours(19).ToString("hh:mm tt"), detail.Time);
            Assert.Equal("Mariachi at the Zocalo", detail.Title);
            Assert.Equal("Mariachi bands in the main square.", detail.Description);
            Assert.True(detail.ImageVisible);
            Assert.Contains("[image]", phone.Render());
            Assert.Contains("[link] Event link", phone.Render());
            var map = phone.FrontPage.FindByName<Map>("_map");
            // The page's map holds just that event's pin and is centred on the same position.
            Assert.Equal(new Position(19.4326, -99.1332), map.Pins.Single().Position);
            Assert.Equal(new Position(19.4326, -99.1332), map.VisibleRegion.Center);

            phone.Tap("[toolbar] map");
            Assert.IsType<EventFinderPage>(phone.FrontPage);
        }

        [Fact]
        public void AnEventWithoutImageOrLinkHidesThem()
        {
            var phone = OpenDetail(new AppSession(), "Mexico City", "Coyoacan craft market");
            var detail = (EventDetailViewModel)phone.FrontPage.BindingContext;

            Assert.False(detail.ImageVisible);
            Assert.False(detail.UrlInformationVisible);
            Assert.DoesNotContain("[image]", phone.Render());
            Assert.DoesNotContain("Event link", phone.Render());
        }

        [Fact]
        public void AddToCalendarReplacesTheEntryOfThatEventAndCancelAddsNothing()
        {
            var session = new AppSession();
            var phone = OpenDetail(session, "Madrid", "Prado late opening");
            var eventId = ((EventDetailViewModel)phone.FrontPage.BindingContext).EventId;

            phone.Tap("[link] Add to calendar");
            Assert.Equal("Do you want to add this event to your calendar?", phone.Alert?.Message);
            phone.Answer("Cancel");
            // After Cancel the calendar has no entry under the event's id, so the confirm alert
            // alone writes nothing.
            Assert.DoesNotContain(eventId, phone.Calendar.Entries.Keys);

            // Adding the same event twice leaves one entry, and the console shows the event's
            // earlier entry being deleted.
            for (var time = 0; time < 2; time++)
            {
                phone.Tap("[link] Add to calendar");
                phone.Answer("OK");
                Assert.Equal("The event was added to your calendar.", phone.Alert?.Message);
                phone.Answer("OK");
            }
            Assert.StartsWith("Prado late opening", Assert.Single(phone.Calendar.Entries).Value);
            Assert.Contains($"[calendar] deleted event {eventId}", session.Console);
        }

        [Fact]
        public void EventLinkAndDirectionsOpenTheirUrls()
        {
            var session = new AppSession();
            var phone = OpenDetail(session, "Mexico City", "Ballet Folklorico");

            phone.Tap("[link] Event link");
            phone.Tap("[link] See directions");

            Assert.Contains("[browser] opened https://events.quasanex.example/ballet", session.Console);
            // The origin is the place typed into the finder and the destination is the event's
            // address. Spaces become "+" and the comma becomes a lowercase "%2c", so the encoding
            // must match exactly.
            Assert.Contains("[browser] opened https://www.google.com/maps/dir/?api=1&origin=Mexico+City"
                + "&destination=Palacio+de+Bellas+Artes%2c+Mexico+City%2c+Mexico&travelmode=driving", session.Console);
        }
    }
}
