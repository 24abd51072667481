/*
 * Shows the details of one event that is passed in as an ItemListCustomModel. Init(parameter)
 * downloads the event image and sets whether the information link is shown. It then calls
 * FillLocationEvent, which fills the date and text fields, creates the dialog and translation
 * helpers, and calls FillLocationMap to pin the event and center the map on it. The directions,
 * link, calendar and advertiser commands each show a dialog through dialogService. The first three
 * commands also use translateExtension for their message text. Both helpers are created only in
 * FillLocationEvent, so Init(parameter) must finish before those commands run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Plugin.Multilingual;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Settings;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.DependencyService;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Image = Xamarin.Forms.Image;
using DependencyService = Xamarin.Forms.DependencyService;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace QuasaNex.Mobile.ViewModels.EventDetail
{
    public class EventDetailViewModel : BaseViewModel<ItemListCustomModel>
    {
        private int eventId;
        private DateTime startDate;
        private string title;
        private Image eventImage;
        private string urlInformation;
        private string description;
        private string latitude;
        private string longitude;
        private DialogService dialogService;
        private TranslateExtension translateExtension;
        private string TitleApplication;
        /// <summary>
        /// Until FillLocationMap replaces it, the map is centered on the user position stored in
        /// Settings, with a one-mile radius.
        /// </summary>
        private MapSpan _regionMap = MapSpan.FromCenterAndRadius(new Position(Settings.UserLatitude, Settings.UserLongitude), Distance.FromMiles(1));
        private DateTime endDate;
        private bool _animated;
        private bool _imageVisible;
        private string _day;
        private string _dayNumber;
        private string _time;
        public bool _urlInformationVisible;
        private string _address;
        public string Day { get => _day; set => SetObservableProperty(ref _day, value); }
        public string DayNumber { get => _dayNumber; set => SetObservableProperty(ref _dayNumber, value); }
        public string Time { get => _time; set => SetObservableProperty(ref _time, value); }
        /// <summary>
        /// Unlike most properties here, EventId and StartDate write their fields directly and raise
        /// no change notification, so a bound view would not see their updates.
        /// </summary>
        public int EventId { get => eventId; set => eventId = value; }
        public DateTime StartDate { get => startDate; set => startDate = value; }
        public string Title { get => title; set => SetObservableProperty(ref title, value); }
        public Image EventImage { get => eventImage; set => SetObservableProperty(ref eventImage, value); }
        public string UrlInformation { get => urlInformation; set => SetObservableProperty(ref urlInformation, value); }
        public string Description { get => description; set => SetObservableProperty(ref description, value); }
        public string Latitude { get => latitude; set => SetObservableProperty(ref latitude, value); }
        public string Longitude { get => longitude; set => SetObservableProperty(ref longitude, value); }
        public MapSpan RegionMap { get => _regionMap; set => SetObservableProperty(ref _regionMap, value); }
        public bool Animated { get => _animated; set => SetObservableProperty(ref _animated, value); }
        public bool ImageVisible { get => _imageVisible; set => SetObservableProperty(ref _imageVisible, value); }
        public bool UrlInformationVisible { get => _urlInformationVisible; set => SetObservableProperty(ref _urlInformationVisible, value); }
        public string Address { get => _address; set => SetObservableProperty(ref _address, value); }
        /// <summary>
        /// Exposes the pin collection as a non-generic IEnumerable for binding. Each
        /// FillLocationMap call appends one pin and never clears the collection, so a second Init
        /// on the same instance leaves two pins.
        /// </summary>
        public IEnumerable Places => _places;
        /// <summary>
        /// Backing field that caches AdvertiserCommand after its first read. The other command
        /// properties instead build a new Command on every read.
        /// </summary>
        private Command _advertiserCommand;

        public EventDetailViewModel(INavService navService, IAnalyticsService analyticsService) : base(navService, analyticsService)
        {
            _places = new ObservableCollection<Places>();
        }

        /// <summary>
        /// Offline, shows the translated "Internet" message instead of opening directions. Any
        /// exception from the directions lookup is caught and logged inside ShowEventDirections.
        /// </summary>
        public ICommand EventDirections => new Command(
             async () =>
             {
                 if (IsOnline())
                 {
                     await ShowEventDirections();
                 }
                 else
                 {
                     await dialogService.ShowMessage(
                       translateExtension.ProvideValue("Internet").ToString(),
                       translateExtension.ProvideValue("Title").ToString(),
                       translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                       null);
                 }

             });

        /// <summary>
        /// Reads the whole response body into memory and builds an Image only when the status is
        /// exactly 200. Any other status leaves EventImage and ImageVisible unchanged. A thrown
        /// exception, such as a bad URL or network failure, is logged to analytics and hides the
        /// image.
        /// </summary>
        public async Task getimage(string imageUrl)
        {
            HttpClientHandler clientHandler = new HttpClientHandler();

            HttpClient client = new HttpClient(clientHandler);
            try
            {
                using (HttpResponseMessage httpResponse = await client.GetAsync(imageUrl))
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        byte[] resultBytes = await httpResponse.Content.ReadAsByteArrayAsync();
                        // The factory opens a fresh MemoryStream on every call, so a reload reads
                        // the whole image again.
                        EventImage = new Image
                        {
                            Source = ImageSource.FromStream(() => new System.IO.MemoryStream(resultBytes)),
                        };
                        ImageVisible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppCenterAnalyticsService AppCenterAnalyticsService = new AppCenterAnalyticsService();
                AppCenterAnalyticsService.TrackError(ex);
                ImageVisible = false;
            }
        }

        /// <summary>
        /// The bound command parameter must be an absolute URI string, because it goes straight
        /// into the Uri constructor before the platform opens it.
        /// </summary>
        public ICommand linkCommand => new Command<string>(async (string url) =>
        {
            if (IsOnline())
            {
                Device.OpenUri(new Uri(url));
            }
            else
            {
                await dialogService.ShowMessage(
                    translateExtension.ProvideValue("Internet").ToString(),
                    translateExtension.ProvideValue("Title").ToString(),
                    translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                    null);
            }
        });

        /// <summary>
        /// Checks connectivity before the permission flow. An offline device never prompts for the
        /// calendar permission.
        /// </summary>
        public ICommand AddCalendarCommand => new Command(async () =>
        {
            if (IsOnline())
            {
                await ValidPermissions();
            }
            else
            {
                await dialogService.ShowMessage(
                    translateExtension.ProvideValue("Internet").ToString(),
                    translateExtension.ProvideValue("Title").ToString(),
                    translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                    null);
            }

        });

        /// <summary>
        /// The granted and newly requested paths share the same sequence: confirm with the user,
        /// then add the event under IsBusy. Only an explicit Denied from the request stops the
        /// flow, so other statuses still continue to the dialog. The finally block clears IsBusy
        /// even when the user cancels or AddEvent throws.
        /// </summary>
        private async Task ValidPermissions()
        {
            try
            {
                var permission = Permission.Calendar;
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
                if (status != PermissionStatus.Granted)
                {
                    var dict = await CrossPermissions.Current.RequestPermissionsAsync(permission);
                    // The result dictionary is keyed by permission; only the calendar entry that
                    // was just requested is read here.
                    var requestedStatus = dict[permission];
                    if (requestedStatus != PermissionStatus.Denied)
                    {
                        var result = await dialogService.ShowMessage(
                            translateExtension.ProvideValue("MsjCalendarPermissions").ToString(),
                            TitleApplication,
                            translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                            translateExtension.ProvideValue("ButtonCancelText").ToString());
                        if (!result)
                            return;
                        IsBusy = true;
                        await AddEvent();
                        IsBusy = false;
                    }
                }
                else
                {
                    var result = await dialogService.ShowMessage(
                            translateExtension.ProvideValue("MsjCalendarPermissions").ToString(),
                            TitleApplication,
                            translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                            translateExtension.ProvideValue("ButtonCancelText").ToString());
                    if (!result)
                        return;
                    IsBusy = true;
                    await AddEvent();
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                AppCenterAnalyticsService AppCenterAnalyticsService = new AppCenterAnalyticsService();
                AppCenterAnalyticsService.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes any calendar entry with the same eventId before adding a new one, so repeated
        /// taps replace the entry rather than stacking copies. The location text is longitude, a
        /// space, then latitude.
        /// </summary>
        private async Task AddEvent()
        {
            string location = longitude + " " + latitude;
            Xamarin.Forms.DependencyService.Get<IAddEventCalendarDependencyService>().DeleteEvent(eventId);
            Xamarin.Forms.DependencyService.Get<IAddEventCalendarDependencyService>().AddEvent(startDate, endDate, title, location, description, eventId, 2);
            await dialogService.ShowMessage(
                translateExtension.ProvideValue("MsjCalendarTrue").ToString(),
                TitleApplication,
                translateExtension.ProvideValue("TextButtonAlertOk").ToString(),
                null);
        }

        /// <summary>
        /// Copies the event fields into the bindable properties. It also creates dialogService and
        /// translateExtension and caches the translated app title, which the calendar dialogs use.
        /// </summary>
        private void FillLocationEvent(ItemListCustomModel itemCustomModel)
        {
            EventDetailModel data = itemCustomModel.Event;
            EventId = data.Id;
            StartDate = data.StartDate;
            var info = CrossMultilingual.Current.CurrentCultureInfo;
            // Keeps the first three characters of the localized weekday name; for example,
            // "Monday" in an English culture gives "Mon".
            Day = info.DateTimeFormat.GetDayName(StartDate.DayOfWeek).Substring(0, 3);
            DayNumber = StartDate.Day.ToString();
            Title = DayNumber + " th " + Title;
            // Formats in 12-hour time with the current thread culture, since no format provider is
            // given; 14:05 becomes "02:05 PM" in a culture whose PM designator is "PM".
            Time = StartDate.ToString("hh:mm tt");
            endDate = Convert.ToDateTime(StartDate.ToShortDateString() + " 23:00:00 PM");
            Title = data.Title;
            Description = data.Description;
            // The coordinates are stored as strings via the current culture.
            // GetAddressFromPosition parses them back with that same culture.
            Latitude = data.Latitude.ToString();
            Longitude = data.Longitude.ToString();
            dialogService = new DialogService();
            translateExtension = new TranslateExtension();
            TitleApplication = translateExtension.ProvideValue("Title").ToString();
            FillLocationMap(itemCustomModel);
        }

        /// <summary>
        /// The origin is the stored user address, and the destination is the first address
        /// reverse-geocoded from the event coordinates. Errors from geocoding or from launching the
        /// maps URL are logged rather than shown.
        /// </summary>
        private async Task ShowEventDirections()
        {
            try
            {
                var origin = Settings.UserAddress;
                var destination = await GetAddressFromPosition();
                await Launcher.OpenAsync(FormatStringURL(origin, destination));
            }

            catch (Exception ex)
            {
                AppCenterAnalyticsService AppCenterAnalyticsService = new AppCenterAnalyticsService();
                AppCenterAnalyticsService.TrackError(ex);
            }
        }

        /// <summary>
        /// URL-encodes both ends first, so for example "Main St 1" becomes "Main+St+1". On Android,
        /// the origin, destination and a driving travel mode are appended as query parameters to
        /// the Google Maps base URL. On iOS, the destination is appended directly after the Apple
        /// Maps base, followed by the origin as saddr. Any other platform gets an empty string.
        /// </summary>
        private string FormatStringURL(string origin, string destination)
        {
            origin = HttpUtility.UrlEncode(origin);
            destination = HttpUtility.UrlEncode(destination);
            var uri = string.Empty;
            var url = string.Empty;
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    url = Settings.BaseGoogleMapsUrl;
                    uri = url + "&origin=" + origin + "&destination=" + destination + "&travelmode=driving";
                    break;
                case Device.iOS:
                    url = Settings.BaseAppleMapsUrl;
                    uri = url + destination + "&saddr=" + origin;
                    break;
            }
            return uri;
        }

        /// <summary>
        /// Rebuilds a Position from the Latitude and Longitude strings, then returns the geocoder's
        /// first suggested address. It falls back to an empty string when the geocoder returns null
        /// or an empty list.
        /// </summary>
        private async Task<String> GetAddressFromPosition()
        {
            Geocoder geoCoder = new Geocoder();
            var position = String.Empty;
            Position pos = new Position(double.Parse(this.Latitude), double.Parse(this.Longitude));
            var possibleAddresses = await geoCoder.GetAddressesForPositionAsync(pos);
            if (possibleAddresses != null)
            {
                position = possibleAddresses.FirstOrDefault();
            }
            return position;
        }

        /// <summary>
        /// The parameterless overload leaves every field unset. The view model is usable only after
        /// Init(parameter).
        /// </summary>
        public override async Task Init()
        {
        }

        /// <summary>
        /// The image download is awaited first, so the title, date and map fields are filled only
        /// after the download finishes or fails.
        /// </summary>
        public override async Task Init(ItemListCustomModel parameter)
        {
            if (!string.IsNullOrEmpty(parameter.Event.EventImage))
            {
                await getimage(parameter.Event.EventImage);
            }
            else
            {
                ImageVisible = false;
            }

            // An empty or null information URL hides the link instead of binding an empty value.
            if (!string.IsNullOrEmpty(parameter.Event.UrlInformation))
            {
                UrlInformation = parameter.Event.UrlInformation;
                UrlInformationVisible = true;
            }
            else
            {
                UrlInformationVisible = false;
            }
            FillLocationEvent(parameter);
        }

        private readonly ObservableCollection<Places> _places;

        /// <summary>
        /// The pin uses the event title for both of its text fields and the list item's color. The
        /// map then re-centers on the event with a 170-meter radius, replacing the initial one-mile
        /// span.
        /// </summary>
        private void FillLocationMap(ItemListCustomModel itemCustomModel)
        {
            EventDetailModel data = itemCustomModel.Event;
            _places.Add(new Places(data.Title, data.Title, new Position(data.Latitude, data.Longitude), itemCustomModel.Color));
            RegionMap = MapSpan.FromCenterAndRadius(new Position(data.Latitude, data.Longitude), Distance.FromMeters(170));
        }

        /// <summary>
        /// Any network access level other than None counts as online, so local-only or constrained
        /// access still lets commands proceed.
        /// </summary>
        public bool IsOnline()
        {
            return Connectivity.NetworkAccess != NetworkAccess.None;
        }

        /// <summary>
        /// Asks the user to confirm before checking connectivity, so a cancel returns without a
        /// network check. Unlike the other commands, this one reads its text from TranslateService
        /// rather than translateExtension, but it still relies on dialogService from
        /// FillLocationEvent.
        /// </summary>
        public ICommand AdvertiserCommand => _advertiserCommand ?? (_advertiserCommand = new Command(async _ =>
        {
            var resultAlert = await dialogService.ShowMessage(
                    TranslateService.ProvideValue("Advertisemsj").ToString(),
                    TranslateService.ProvideValue("Title").ToString(),
                    TranslateService.ProvideValue("Continue").ToString(),
                    TranslateService.ProvideValue("ButtonCancelText").ToString());
            if (!resultAlert)
                return;
            if (IsOnline())
            {
                Device.OpenUri(new Uri(Settings.BaseAdvertiseUrl));
            }
            else
            {
                await dialogService.ShowMessage(
                    TranslateService.ProvideValue("Internet").ToString(),
                    TranslateService.ProvideValue("Title").ToString(),
                    TranslateService.ProvideValue("TextButtonAlertOk").ToString(),
                    null);
            }
        }));
    }
}
