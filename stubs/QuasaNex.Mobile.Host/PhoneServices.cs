// Part of the host stand-in (see Program.cs): the phone-side services the app asks DependencyService
// for. The ad service, the device calendar and Firebase push are plain stand-ins that write what
// they are asked to do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuasaNex.Mobile.DependencyService;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Host
{
    /// <summary>
    /// Shows the loading page as a modal page in front of the app.
    /// </summary>
    public class LoadingIndicator : ILodingIndicatorDependencyService
    {
        private ContentPage _page;

        public bool IsShown { get; private set; }

        public void InitLoadingPage(ContentPage loadingIndicatorPage = null) => _page = loadingIndicatorPage;

        public void ShowLoadingPage()
        {
            if (IsShown || _page == null)
            {
                return;
            }
            IsShown = true;
            Console.WriteLine("[loading] shown");
            Application.Current.MainPage.Navigation.PushModalAsync(_page, false);
        }

        public void HideLoadingPage()
        {
            if (!IsShown)
            {
                return;
            }
            IsShown = false;
            Console.WriteLine("[loading] hidden");
            if (Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() == _page)
            {
                Application.Current.MainPage.Navigation.PopModalAsync(false);
            }
        }
    }

    public class AdInterstitial : IAdInterstitialDependencyService
    {
        public Task ShowAd()
        {
            Console.WriteLine("[ad] interstitial ad shown");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The device calendar: entries by event id.
    /// </summary>
    public class DeviceCalendar : IAddEventCalendarDependencyService
    {
        public Dictionary<int, string> Entries { get; } = new Dictionary<int, string>();

        public void AddEvent(DateTime startDate, DateTime endDate, string title, string location, string description, int eventId, int calendarId)
        {
            Entries[eventId] = $"{title} {startDate:g} - {endDate:g} at {location}";
            Console.WriteLine($"[calendar] added event {eventId}: {Entries[eventId]}");
        }

        public void DeleteEvent(int eventId)
        {
            if (Entries.Remove(eventId))
            {
                Console.WriteLine($"[calendar] deleted event {eventId}");
            }
        }
    }

    public class PushNotifications : IPushNotificationsService
    {
        public void SuscribeFirebase(int UserId) => Console.WriteLine($"[push] subscribed user {UserId}");

        public void UnsubscribeFirebase(int UserId) => Console.WriteLine($"[push] unsubscribed user {UserId}");
    }
}
