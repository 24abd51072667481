/*
 * Base view models that share busy state with a loading overlay, the current page with change
 * notification, sign-out and go-back commands, and device location lookup. Setting IsBusy raises
 * PropertyChanged and then shows or hides a platform loading page through the dependency service.
 * ValidPermissions checks location permission and calls GetCurrentLocation only when it is already
 * granted; otherwise it may explain why and then requests it. GetCurrentLocation stores the last
 * known coordinates and the first reverse-geocoded address in Settings. The generic subclass sends
 * the parameterless Init to an Init that takes the default of its parameter type.
 */
namespace QuasaNex.Mobile.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Input;
	using Helpers;
	using Plugin.Permissions;
	using Plugin.Permissions.Abstractions;
	using Services;
	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.GoogleMaps;
	using ILodingIndicatorDependencyService = DependencyService.ILodingIndicatorDependencyService;
	using Geocoder = Xamarin.Forms.GoogleMaps.Geocoder;
	using LoginPage = Views.Login.LoginPage;
	using Point = Xamarin.Forms.GoogleMaps.Position;


	/// <summary>
	/// Subclasses must implement Init; the four service properties are set only in the constructor.
	/// </summary>
	public abstract class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		private bool _isBusy;

		public bool IsBusy
		{
			get => _isBusy;
			set
			{
				// Repeating the same value does nothing, so setting true twice shows the loading
				// page once and raises no second event.
				if (_isBusy == value)
				{
					return;
				}

				_isBusy = value;
				this.OnPropertyChanged(nameof(IsBusy));
				// Listeners are notified before the overlay is shown or hidden.
				this.OnIsBusyChanged();
			}
		}

		private Page _page;

		public Page Page
		{
			get => _page;
			set
			{
				// Unlike IsBusy, every assignment raises PropertyChanged, even when the page is
				// unchanged.
				this._page = value;
				this.OnPropertyChanged(nameof(Page));
			}
		}

		protected TranslateExtension TranslateService { get; private set; }
		protected DialogService DialogService { get; private set; }
		protected INavService NavService { get; private set; }
		protected IAnalyticsService AnalyticsService { get; private set; }

		Command _signoutCommand;
		/// <summary>
		/// The command is built on first read and the same instance is returned after that.
		/// </summary>
		public ICommand SignoutCommand =>
			_signoutCommand ?? (_signoutCommand = new Command(async () => await ExecuteSignoutCommand()));

		Command _goBackCommnad;
		public ICommand GoBackCommand =>
			_goBackCommnad ?? (_goBackCommnad = new Command(async () => await ExecuteGoBackCommand()));

		protected BaseViewModel(INavService navService, IAnalyticsService analyticsService)
		{
			this.NavService = navService;
			this.AnalyticsService = analyticsService;
			// The dialog and translation helpers are created per view model rather than passed in.
			this.DialogService = new DialogService();
			this.TranslateService = new TranslateExtension();
		}

		public bool HasLoginOnStack()
		{
			return this.NavService.HasPageOnStack(typeof(LoginPage));
		}

		public void ClearBackStack()
		{
			this.NavService.ClearBackStack();
		}

		public abstract System.Threading.Tasks.Task Init();

		protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Uses the default equality comparer, so assigning an equal value leaves the field as it
		/// is and raises nothing. The caller's member name fills propertyName when this is called
		/// from a property setter.
		/// </summary>
		protected void SetObservableProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return;
			}

			field = value;
			this.OnPropertyChanged(propertyName);
		}

		protected virtual void OnIsBusyChanged()
		{
			if (IsBusy)
				Xamarin.Forms.DependencyService.Get<ILodingIndicatorDependencyService>().ShowLoadingPage();
			else
				Xamarin.Forms.DependencyService.Get<ILodingIndicatorDependencyService>().HideLoadingPage();
		}

		/// <summary>
		/// Local state is reset first: the token is emptied, the demo prompt is re-armed and
		/// walkthrough state is cleared. Only then does navigation sign out and clear the back
		/// stack.
		/// </summary>
		protected async System.Threading.Tasks.Task ExecuteSignoutCommand()
		{
			Settings.ApiAuthToken = string.Empty;
			Settings.ShouldAskForDemo = true;
			WalkthroughService.Instance.DissmissAll();
			WalkthroughService.Instance.EmptySteps();
			WalkthroughService.Instance.RestoreLastTooltipWasShown();
			await this.NavService.SignOut();
			await this.NavService.ClearBackStack();
		}
		protected async System.Threading.Tasks.Task ExecuteGoBackCommand()
		{
			await this.NavService.GoBack();
		}


		public async System.Threading.Tasks.Task ValidPermissions()
		{
			try
			{
				var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
				if (status == PermissionStatus.Granted)
				{
					await GetCurrentLocation();
				}

				// A freshly requested permission does not fetch the location here; that only
				// happens when the status was already Granted.
				if (status != PermissionStatus.Granted)
				{
					if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
					{
						await this.DialogService.ShowMessage("Location is required to find out where you are and search events", "Location Denied");
					}

					var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

					status = results[Permission.Location];

					// Only an Unknown result shows a message, so a Denied result ends silently.
					if (status == PermissionStatus.Unknown)
					{
						//Let's not force the user to enble location.
						await this.DialogService.ShowMessage("Can not continue, try again.", "Location Denied");
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user and reported through a new
				// AppCenterAnalyticsService instance, not the injected AnalyticsService.
				await this.DialogService.ShowMessage(ex.Message, "Location Denied");
				AppCenterAnalyticsService analytics = new AppCenterAnalyticsService();
				analytics.TrackError(ex);
			}
		}

		public async System.Threading.Tasks.Task GetCurrentLocation()
		{
			try
			{
				var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
				// A null last-known location leaves Settings and IsBusy untouched.
				if (location != null)
				{
					// Set only once a fix exists, so the overlay covers the geocoding calls; it is
					// taken away again even when a geocoding call throws.
					IsBusy = true;
					try
					{
						var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
						// Coordinates are saved only after the first geocoding call returns, so if
						// that call throws, Settings keeps its old values.
						Settings.UserLatitude = location.Latitude;
						Settings.UserLongitude = location.Longitude;
						var addresses = await new Geocoder().GetAddressesForPositionAsync(new Point(location.Latitude, location.Longitude));
						if (addresses != null)
						{
							// An empty address list stores the default value, null for a reference
							// type.
							Settings.UserAddress = addresses.FirstOrDefault();

						}
					}
					finally
					{
						IsBusy = false;
					}
				}
			}
			catch (FeatureNotSupportedException fnsEx)
			{
				// Feature not supported on device
				Console.WriteLine("Not supported on device, please allow location in the device" + fnsEx.Message);
				AppCenterAnalyticsService analytics = new AppCenterAnalyticsService();
				analytics.TrackError(fnsEx);
			}
			catch (FeatureNotEnabledException fneEx)
			{
				// Feature not enabled on device
				Console.WriteLine("not enabled on device, please enable the location in the device, thanks" + fneEx.Message);
				AppCenterAnalyticsService analytics = new AppCenterAnalyticsService();
				analytics.TrackError(fneEx);

			}
			catch (PermissionException pEx)
			{
				// Handle permission exception
				Console.WriteLine("Please accept the request permission, " + pEx.Message);
				AppCenterAnalyticsService analytics = new AppCenterAnalyticsService();
				analytics.TrackError(pEx);

			}
			catch (Exception ex)
			{
				// Unable to get location
				Console.WriteLine("An exception in GetcurrentLocation()" + ex.Message);
				AppCenterAnalyticsService analytics = new AppCenterAnalyticsService();
				analytics.TrackError(ex);
			}
		}

	}
	public abstract class BaseViewModel<TParameter> : BaseViewModel
	{
		protected BaseViewModel(INavService navService, IAnalyticsService analyticsService) : base(navService, analyticsService)
		{
		}

		/// <summary>
		/// The default value is passed, for example null for a reference type or 0 for int, so
		/// overrides must handle it.
		/// </summary>
		public override async System.Threading.Tasks.Task Init()
		{
			await this.Init(default(TParameter));
		}

		public abstract System.Threading.Tasks.Task Init(TParameter parameter);
	}
}
