/*
 * Drives an event-finder map screen. It geocodes the typed location into stored settings, asks the
 * event service for events within a radius from a date, and turns the reply into list items and
 * map places that share a random color and position. Init and each drag-completed command follow
 * the same order: reload the events first, then centre the region, because the region reads the
 * coordinates that geocoding just saved. Events with identical coordinates are spread in a small
 * ring so their pins do not stack. Tapping a pin looks up the list item by position and can open
 * its detail page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using QuasaNex.Mobile.Models;
using System.Windows.Input;
using QuasaNex.Mobile.Models.Dtos.UserEventFinder;
using System.Collections.Generic;
using QuasaNex.Mobile.Styles;
using System.Collections;
using QuasaNex.Mobile.ExtensionMethods;
using Xamarin.Forms.GoogleMaps;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.ViewModels.Profile;
using QuasaNex.Mobile.ViewModels.EventDetail;
using QuasaNex.Mobile.Controls;

namespace QuasaNex.Mobile.ViewModels.EvenFinder
{
    public class EventFinderViewModel : BaseViewModel
    {
        /// <summary>
        /// Replaced with a new collection on every load rather than cleared, so the setter's change
        /// notification tells bindings to rebind.
        /// </summary>
        private ObservableCollection<ItemListCustomModel> _items;
        private string _location;
        private DateTime _startDate;
        private EventDetailModel _selectedItem;
        private DialogService _dialogService;
        private TranslateExtension translateExtension;
        private string _titleApplication;
        private Position _position;
        /// <summary>
        /// Readonly and exposed through Places, so it is cleared and refilled in place instead of
        /// replaced.
        /// </summary>
        private readonly ObservableCollection<Places> _places;
        private EvenFinderService _eventFinderService;
        private List<EvenFinderResponse> _eventFinderResponse;
        public List<EventDetailModel> _events;
        private bool _animated;
        private string _address;
        private string _description;
        /// <summary>
        /// Default search radius in miles, matching the 30-mile radius of the initial region below.
        /// </summary>
        private int _milesValue = 30;
        private int _heightRequestMap;
        private int _widthRequestMap;
        private DateTime _datePickerWhen;
        private string _newAddress;
        private Command _goToProfileCommand;
        private Command _advertiserCommand;
        public IEnumerable Places => _places;
        /// <summary>
        /// These three control references are only used to dismiss their walkthrough tooltip after
        /// a reload; they stay null unless assigned from outside.
        /// </summary>
        public Slider MillesField { get; set; }
        public DatePicker DatePickerField { get; set; }
        public CustomEntry LocationField { get; set; }
        public ObservableCollection<ItemListCustomModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
        public string Location
        {
            get => _location;
            set => SetObservableProperty(ref _location, value);
        }

        public DateTime StarDate
        {
            get => _startDate;
            set => SetObservableProperty(ref _startDate, value);
        }
        public EventDetailModel SelectedItem
        {
            get => _selectedItem;
            set => SetObservableProperty(ref _selectedItem, value);
        }

        public Position Position
        {
            get => _position;
            set
            {
                SetObservableProperty(ref _position, value);
            }
        }

        public string Address
        {
            get => _address;
            set => SetObservableProperty(ref _address, value);
        }

        public string Description
        {
            get => _description;
            set => SetObservableProperty(ref _description, value);
        }

        public int MilesValue
        {
            get => _milesValue;
            set
            {
                SetObservableProperty(ref _milesValue, value);
            }
        }

        /// <summary>
        /// Centred on 0,0 until the first UpdatePositionMap call moves it to the stored user
        /// coordinates.
        /// </summary>
        private MapSpan _region = MapSpan.FromCenterAndRadius(new Position(0, 0), Distance.FromMiles(30));
        public MapSpan Region
        {
            get => _region;
            set => SetObservableProperty(ref _region, value);
        }

        public bool Animated
        {
            get => _animated;
            set => SetObservableProperty(ref _animated, value);
        }

        public DateTime DatePickerWhen
        {
            get => _datePickerWhen;
            set
            {
                SetObservableProperty(ref _datePickerWhen, value);
            }
        }

        /// <summary>
        /// Created on first access and cached, so bindings receive the same command instance each
        /// time.
        /// </summary>
        public ICommand GoToProfileCommand => _goToProfileCommand
            ?? (_goToProfileCommand = new Command(async () => await ExecuteGoToProfileCommand()));

        public ICommand DragCompletedCommand { get; private set; }

        public int HeightRequestMap
        {
            get { return _heightRequestMap; }
            set
            {
                SetObservableProperty(ref _heightRequestMap, value);
            }
        }

        public int WidthRequestMap
        {
            get { return _widthRequestMap; }
            set
            {
                SetObservableProperty(ref _widthRequestMap, value);
            }
        }

        private bool _firstTime = true;
        /// <summary>
        /// Seeds the picker with the current local time, the start date with today's UTC date and
        /// the location text with the last saved address. The map is sized to the screen dimensions
        /// held by App, and the translated title is cached for pin dialogs.
        /// </summary>
        public EventFinderViewModel(INavService navService, IAnalyticsService analyticsService) : base(navService, analyticsService)
        {
            _places = new ObservableCollection<Places>();
            _dialogService = new DialogService();
            translateExtension = new TranslateExtension();
            ValidPermissions();

            DatePickerWhen = DateTime.Now;

            StarDate = DateTime.UtcNow.Date;

            Location = Settings.UserAddress;

            DragCompletedCommand = new Command(OnDragCompletedCommand);

            HeightRequestMap = App.ScreenHeight;

            WidthRequestMap = App.ScreenWidth;

            _titleApplication = translateExtension.ProvideValue("Title").ToString();
        }

        /// <summary>
        /// GetEvents geocodes Location and saves the coordinates that UpdatePositionMap then reads,
        /// so this order matters.
        /// </summary>
        public override async Task Init()
        {
            await ValidPermissions();
            Location = Settings.UserAddress;
            await GetEvents();
            UpdatePositionMap(MilesValue);
        }

        private async Task ExecuteGoToProfileCommand()
        {
            await NavService.NavigateTo<ProfileViewModel>(false, false, false);
        }

        /// <summary>
        /// Exceptions from the service or from building items are tracked and swallowed, and IsBusy
        /// is cleared in finally whatever happens. Items added before a failure stay in the lists.
        /// </summary>
        private async Task GetEvents()
        {
            try
            {
                IsBusy = true;

                await GetLatAndLong();

                _eventFinderService = new EvenFinderService();

                // Both lists are emptied before the request, so a null or empty reply leaves the
                // map and list without events.
                Items = new ObservableCollection<ItemListCustomModel>();

                _places.Clear();

                _eventFinderResponse = new List<EvenFinderResponse>();

                // If the picker holds today's date, the current local date is sent; otherwise the
                // picker's date is sent, both in year-month-day form. Coordinates come from
                // Settings as just updated by GetLatAndLong.
                var eventFinderModel = new EventFinderModel
                {
                    MilesAround = MilesValue,
                    StartDate = DatePickerWhen.Date == DateTime.Now.Date ? DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd") : DatePickerWhen.ToString("yyyy-MM-dd"),
                    Latitude = Settings.UserLatitude,
                    Longitude = Settings.UserLongitude
                };

                EventFinderDto eventFinder = await _eventFinderService.GetEvents(eventFinderModel);

                if (eventFinder != null && eventFinder.Items.Count > 0)
                {
                    // Each event draws one name from the MainColors enum, so its list item and map
                    // place share a color, though repeated loads may color the same event
                    // differently.
                    var colorNames = Enum.GetNames(typeof(GlobalStyles.MainColors));

                    // Dispersed events are the same objects with moved coordinates, so the
                    // positions built below already include the offset.
                    foreach (var item in DisperseOverlapedEvents(eventFinder.Items))
                    {
                        var colorName = colorNames.PickRandom();

                        // The pin-click lookup compares against this same Position.
                        var position = new Position(item.Latitude, item.Longitude);

                        Items.Add(new ItemListCustomModel
                        {
                            Event = item,
                            Color = colorName,
                            Positions = position
                        });

                        var place = new Places(item.Title, item.Description, position, colorName);

                        _places.Add(place);
                    };
                }
            }
            catch (Exception ce)
            {
                var tracker = new AppCenterAnalyticsService();

                tracker.TrackError(ce);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// async void so the pin command can call it without awaiting; navigation errors are
        /// tracked here because no caller can observe them.
        /// </summary>
        private async void GoEventDetail(ItemListCustomModel eventDetail)
        {
            try
            {
                await NavService.NavigateTo<EventDetailViewModel, ItemListCustomModel>(eventDetail, true, false, false);
            }
            catch (Exception ce)
            {

                var tracker = new AppCenterAnalyticsService();

                tracker.TrackError(ce);
            }
        }

        /// <summary>
        /// Only the pin's Position is read: the region is centred on the stored user coordinates
        /// with the given radius.
        /// </summary>
        private void UpdatePositionMap(int miles)
        {
            try
            {
                var pin = new Pin
                {
                    Address = Settings.UserAddress,
                    IsVisible = true,
                    Label = Settings.UserAddress,
                    Position = new Position(Settings.UserLatitude, Settings.UserLongitude),
                    Type = PinType.SearchResult
                };

                // A zero radius is widened to one mile so the region never collapses to a point.
                if (miles == 0)
                    Region = MapSpan.FromCenterAndRadius(pin.Position, Distance.FromMiles(1));
                else
                    Region = MapSpan.FromCenterAndRadius(pin.Position, Distance.FromMiles(miles));
            }
            catch (Exception ce)
            {
                var tracker = new AppCenterAnalyticsService();
                tracker.TrackError(ce);
            }
        }

        /// <summary>
        /// On a match, the first geocoded result's coordinates and the address text are saved to
        /// Settings. Errors are tracked and swallowed, so GetEvents continues with the previous
        /// settings.
        /// </summary>
        private async Task GetLatAndLong()
        {
            try
            {
                var geoCoder = new Geocoder();
                var approximateLocations = await geoCoder.GetPositionsForAddressAsync(Location);
                // An address with no match keeps the coordinates stored before.
                if (approximateLocations != null && approximateLocations.Any())
                {
                    var position = approximateLocations.FirstOrDefault();
                    Settings.UserLongitude = position.Longitude;
                    Settings.UserLatitude = position.Latitude;
                    Settings.UserAddress = Location;
                }
            }
            catch (Exception ce)
            {
                var tracker = new AppCenterAnalyticsService();
                tracker.TrackError(ce);
            }
        }

        /// <summary>
        /// Groups events by the exact text of their latitude and longitude, so only identical
        /// coordinates count as overlapping. Output follows group order: input A(1,2), B(3,4),
        /// C(1,2) comes out A, C, B, with A and C moved.
        /// </summary>
        private List<EventDetailModel> DisperseOverlapedEvents(List<EventDetailModel> events)
        {
            var groups = events.GroupBy(e => $"{e.Latitude}|{e.Longitude}");

            var result = new List<EventDetailModel>();

            foreach (var group in groups)
            {
                var groupArray = group.ToArray();

                if (groupArray.Count() == 1)
                {
                    result.Add(groupArray.First());
                }
                else
                {
                    DisperseGrouppedEvents(groupArray);

                    // Enumerating the group again yields the objects just moved in place, so their
                    // new coordinates are what gets added.
                    result.AddRange(group);
                }
            }

            return result;
        }

        /// <summary>
        /// Spreads the events evenly on a ring starting at 0.5 radians with step 2π/count, shifting
        /// longitude by cos·0.0003 and latitude by sin·0.0003/1.5513…, in place. For example, two
        /// events get angles 0.5 and 0.5+π: the first moves about +0.000263 in longitude and
        /// +0.000093 in latitude, and the second moves the same amounts the other way.
        /// </summary>
        private void DisperseGrouppedEvents(EventDetailModel[] events)
        {
            double dispersion = 0.0003;                 //Scale-factor to disperse grouppes events
            double aspectCoreccion = 1.5513249651324965; //Scale-factor that corrects the distortion on latitude difference on a mercator map (depends on the latitude)
            double angle = 0.5;

            int count = events.Length;
            double angleStep = 2 * Math.PI / count;

            double adjustedDispersion = dispersion / aspectCoreccion;

            for (int i = 0; i < count; i++)
            {
                var detail = events[i];
                detail.Longitude = detail.Longitude + Math.Cos(angle) * dispersion;
                detail.Latitude = detail.Latitude + Math.Sin(angle) * adjustedDispersion; // dispersion adjusted for the aspect ratio
                angle += angleStep;
            }
        }

        /// <summary>
        /// The parameter names the control whose change finished; after reloading and re-centring,
        /// that control's walkthrough tooltip is dismissed. Offline, nothing reloads and a
        /// no-internet message is shown.
        /// </summary>
        private async void OnDragCompletedCommand(object parameter)
        {
            if (isOnline())
            {
                await GetEvents();
                UpdatePositionMap(MilesValue);
                switch (parameter as string)
                {
                    case "LocationField":
                        WalkthroughService.Instance.DismissTooltip(LocationField, true);
                        break;
                    case "DatePickerField":
                        WalkthroughService.Instance.DismissTooltip(DatePickerField, true);
                        break;
                    case "MillesField":
                        WalkthroughService.Instance.DismissTooltip(MillesField, true);
                        break;
                    default:
                        break;
                }
                return;
            }
            await _dialogService.ShowMessage(translateExtension.ProvideValue("Internet").ToString(),
               translateExtension.ProvideValue("Title").ToString(),
               translateExtension.ProvideValue("TextButtonAlertOk").ToString());
        }

        /// <summary>
        /// Any access state other than None counts as online, including Unknown and Local.
        /// </summary>
        public bool isOnline()
        {
            var current = Xamarin.Essentials.Connectivity.NetworkAccess;

            if (current != Xamarin.Essentials.NetworkAccess.None)
            {
                return true;
            } 
            return false;
        }

        /// <summary>
        /// A new command is built on every read. The tapped pin's position is matched with Equals
        /// against each item's stored position; the first match's summary is shown, and the detail
        /// button opens that item.
        /// </summary>
        public Command<PinClickedEventArgs> PinClickedCommand => new Command<PinClickedEventArgs>(async args =>
        {
           var result = Items.Where(p => p.Positions.Equals(args.Pin.Position)).FirstOrDefault();

           var goEvent = await _dialogService.ShowMessage(result.EventResume, _titleApplication 
                , translateExtension.ProvideValue("Detail").ToString()
                , translateExtension.ProvideValue("ButtonCancelText").ToString()
                , null);

            if (!goEvent)
                return;

            GoEventDetail(result);
        });

        /// <summary>
        /// Confirms first, then opens the advertise URL from Settings only when a network is
        /// reported; otherwise it shows the no-internet message.
        /// </summary>
        public ICommand AdvertiserCommand => _advertiserCommand
            ?? (_advertiserCommand = new Command(async _ =>
            {
                var ad = await _dialogService.ShowMessage(TranslateService.ProvideValue("Advertisemsj").ToString(),
                    TranslateService.ProvideValue("Title").ToString(),
                    TranslateService.ProvideValue("Continue").ToString(),
                    TranslateService.ProvideValue("ButtonCancelText").ToString());

                if (!ad)
                    return;
                if (isOnline())
                {
                    Device.OpenUri(new System.Uri(Settings.BaseAdvertiseUrl));
                }
                else
                {
                    await _dialogService.ShowMessage(TranslateService.ProvideValue("Internet").ToString(),
                    TranslateService.ProvideValue("Title").ToString(),
                    TranslateService.ProvideValue("TextButtonAlertOk").ToString());
                }
            }));
    }
}
