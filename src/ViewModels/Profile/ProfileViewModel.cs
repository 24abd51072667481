/*
 * Backs the profile screen. Init fills three selectable lists from the server: categories and
 * audiences are marked from the user's saved preferences, and languages are marked by matching
 * their Name to the stored application language. It also loads the user's name from the current
 * session. The save command copies the selections and names into ProfileModel for validation and
 * sends the name and the category and audience preferences to the server. It then stores the
 * chosen language locally, applies it as the current culture and, if it changed, rebuilds the
 * profile page before moving on to the event finder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Multilingual;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.Controls;
using QuasaNex.Mobile.ExtensionMethods;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Models.Dtos.Multilingual;
using QuasaNex.Mobile.Models.Dtos.User;
using QuasaNex.Mobile.Models.Dtos.UserPreference;
using QuasaNex.Mobile.Resources;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.EvenFinder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Settings = QuasaNex.Mobile.Helpers.Settings;

namespace QuasaNex.Mobile.ViewModels.Profile
{
    public class ProfileViewModel : BaseViewModel
    {
        #region Services

        private readonly CategoryService _categoryService;
        private readonly AudienceService _audienceService;
        private readonly PreferenceService _preferenceService;
        private readonly SignupService _signupService;
        private readonly UserService _userService;
        private readonly SessionService _sessionService;
        private readonly LanguageService _languageService;

        #endregion

        /// <summary>
        /// Assigned from outside this class; saving dismisses the walkthrough tooltip anchored to
        /// it.
        /// </summary>
        public CustomButton SaveButton { get; set; }

        #region Models

        /// <summary>
        /// True when the last save picked a language different from the stored one, which decides
        /// whether the profile page is rebuilt.
        /// </summary>
        private bool _updateLanguage;

        public Models.Profile ProfileModel { get; set; } = new Models.Profile();
        private ListPopUpItemControModel _categories = new ListPopUpItemControModel();
        private ListPopUpItemControModel _audiences = new ListPopUpItemControModel();
        private ListPopUpItemControModel _languages = new ListPopUpItemControModel();

        /// <summary>
        /// Set only by Init and read by save to turn the selected language id back into its Name.
        /// </summary>
        private List<LanguageInput> _serverLanguages;

        private bool _errorBordeFirstNameVisible;
        private bool _errorBordeLastNameVisible;

        private DialogService _dialogService;

        #endregion


        #region Fields
        private string _name, _surname;

        private Command _saveCommand;

        #endregion
        #region Constructors

        public ProfileViewModel(INavService navService, IAnalyticsService analyticsService)
            : base(navService, analyticsService)
        {
            _categoryService = new CategoryService();
            _audienceService = new AudienceService();
            _preferenceService = new PreferenceService();
            _signupService = new SignupService();
            _userService = new UserService();
            _sessionService = new SessionService();
            _languageService = new LanguageService();
            _dialogService = new DialogService();
        }

        #endregion
        #region Properties

        public string Name
        {
            get => _name;
            set => SetObservableProperty(ref _name, value);
        }

        public string Surname
        {
            get => _surname;
            set => SetObservableProperty(ref _surname, value);
        }

        public ListPopUpItemControModel Categories
        {
            get => _categories;
            set => SetObservableProperty(ref _categories, value);
        }

        public ListPopUpItemControModel Audiences
        {
            get => _audiences;
            set => SetObservableProperty(ref _audiences, value);
        }

        public ListPopUpItemControModel Languages
        {
            get => _languages;
            set => SetObservableProperty(ref _languages, value);
        }

        public ICommand SaveCommand =>
            _saveCommand ?? (_saveCommand = new Command(async () => await ExecuteSaveCommand()));

        public bool ErrorBordeNameVisible
        {
            get => _errorBordeFirstNameVisible;
            set => SetObservableProperty(ref _errorBordeFirstNameVisible, value);
        }

        public bool ErrorBordeSurnameVisible
        {
            get => _errorBordeLastNameVisible;
            set => SetObservableProperty(ref _errorBordeLastNameVisible, value);
        }

        #endregion

        public bool isOnline()
        {
            // Any access level other than None, including Local, ConstrainedInternet or Unknown,
            // counts as online.
            if (Connectivity.NetworkAccess != NetworkAccess.None)
                return true;
            else
                return false;

        }

        public override async Task Init()
        {
            try
            {
                // The service calls run one after another, and the category and audience marks
                // depend on preferences being fetched first. An exception at any step skips the
                // rest, so lists not yet reached keep their earlier contents. The exception is
                // only tracked.
                IsBusy = true;

                //Obtenemos preferencias del usuario
                var preferences = await _preferenceService.GetPreferences();

                //Obtenemos las categorias
                Categories = new ListPopUpItemControModel();
                Categories.AddRange((from c in await _categoryService.GetAll() select new PopUpItemControlModel
                {
                    Id = c.Id,
                    Text = c.Description,
                    IsSelected = preferences.Categories.Any(sc => sc == c.Id)
                }).ToList());

                //Obtenemos audiencias
                Audiences = new ListPopUpItemControModel();
                Audiences.AddRange((from c in await _audienceService.GetAll() select new PopUpItemControlModel
                {
                    Id = c.Id,
                    Text = c.Description,
                    IsSelected = preferences.Audiences.Any(sc => sc == c.Id)
                }).ToList());

                //Obtenemos languages
                _serverLanguages = await _languageService.GetAll();
                Languages = new ListPopUpItemControModel();
                Languages.AddRange((from c in _serverLanguages
                                    select new PopUpItemControlModel
                                    {
                                        Id = c.Id,
                                        Text = c.DisplayName,
                                        IsSelected = c.Name == Settings.ApplicationLanguage
                                    }).ToList());

                //Datos del usuario
                var userInfo = await _sessionService.GetCurrentSession();
                Name = userInfo.User.Name;
                Surname = userInfo.User.Surname;

            }
            catch (Exception ex)
            {
                var _trackingService = new AppCenterAnalyticsService();
                _trackingService.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #region Methods

        private async Task ExecuteSaveCommand()
        {
            try
            {
                if (isOnline())
                {
                    // Selections and names are copied into ProfileModel first so the validation
                    // helper checks the whole form before anything is sent.
                    ProfileModel.Audiences = Audiences.GetSelectedItems();
                    ProfileModel.Categories = Categories.GetSelectedItems();
                    ProfileModel.Languages = Languages.GetSelectedItems();
                    ProfileModel.Name = Name;
                    ProfileModel.Surname = Surname;

                    var validationResult = ModelValidationHelper.IsFormValid(ProfileModel, Page);
                    if (!validationResult) return;

                    IsBusy = true;
                    // The name update and the preference update are awaited in order. If either
                    // throws, every later step, including the language change, is skipped.
                    await _userService.Update(new UserFullNameOutput { Name = ProfileModel.Name, Surname = ProfileModel.Surname });
                    await _preferenceService.ManagePreferences(new PreferencesDto
                    {
                        Categories = Categories.GetSelectedItems(),
                        Audiences = Audiences.GetSelectedItems()
                    });

                    // The first selected language id is looked up in the list loaded by Init. If
                    // nothing is selected or the id is absent, First throws and the catch takes
                    // over after both server updates have already completed.
                    var newLanguage = _serverLanguages.First(l => l.Id == Languages.GetSelectedItems().First()).Name;
                    // Example: a stored "en" and a chosen Name of "es-MX" give true; choosing "en"
                    // again gives false and skips the rebuild below.
                    _updateLanguage = Settings.ApplicationLanguage != newLanguage;
                    Settings.ApplicationLanguage = newLanguage;
                    // The culture is applied to both the multilingual plugin and the generated
                    // resources so later lookups use the new language.
                    CrossMultilingual.Current.CurrentCultureInfo =
                        new System.Globalization.CultureInfo(Settings.ApplicationLanguage);
                    AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

                    WalkthroughService.Instance.DismissTooltip(SaveButton, true);

                    if (_updateLanguage)
                    {
                        // A fresh profile page is pushed without animation and the bottom stack
                        // entry is removed, so the visible page is rebuilt under the new culture.
                        // The localization manager is then given the same culture.
                        await NavService.NavigateWithNoAnimationTo<ProfileViewModel>(false);
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack.ToList().FirstOrDefault());

                        LocalizationResourceManager.Instance.SetCulture(
                            CrossMultilingual.Current.CurrentCultureInfo);
                    }

                    // Runs whether or not the language changed.
                    await NavService.NavigateTo<EventFinderViewModel>(false,false, true);
                }
                else
                {
                    await _dialogService.ShowMessage(TranslateService.ProvideValue("Internet").ToString(),
                     TranslateService.ProvideValue("Title").ToString(),
                     TranslateService.ProvideValue("TextButtonAlertOk").ToString());
                }
               
            }
            catch (Exception ex)
            {
                var _trackingService = new AppCenterAnalyticsService();
                _trackingService.TrackError(ex);
            }
            finally { IsBusy = false; }
        }

        private async Task ExecuteGoToEventFinderCommand()
        {
            await NavService.NavigateTo<EventFinderViewModel>();
        }

        #endregion

        #region Commands
        private Command _goToEventFinderCommand;

        public ICommand GoToEventFinderCommand =>
            _goToEventFinderCommand ?? (_goToEventFinderCommand = new Command(async () => await ExecuteGoToEventFinderCommand()));

        private Command _advertiserCommand;
        /// <summary>
        /// The command parameter is ignored. The confirmation dialog comes first, and a false
        /// result ends the command before the connectivity check. Only after confirming while
        /// online is the advertiser address from Settings opened.
        /// </summary>
        public ICommand AdvertiserCommand => _advertiserCommand ?? (_advertiserCommand = new Command(async _ =>
       {
           if (!await _dialogService.ShowMessage(TranslateService.ProvideValue("Advertisemsj").ToString(),
                        TranslateService.ProvideValue("Title").ToString(),
                        TranslateService.ProvideValue("Continue").ToString(), TranslateService.ProvideValue("ButtonCancelText").ToString() ))
               return;
           if (isOnline())
           {
                Device.OpenUri(new Uri(Settings.BaseAdvertiseUrl));
           }
           else
           {
                await _dialogService.ShowMessage(TranslateService.ProvideValue("Internet").ToString(),
                TranslateService.ProvideValue("Title").ToString(),
                TranslateService.ProvideValue("TextButtonAlertOk").ToString());
           }

       }));
        #endregion

        /// <summary>
        /// A new Command is built on each read of this property rather than cached. It sends an
        /// email with a translated subject, an empty string as the second argument and one fixed
        /// recipient. Failures are tracked and swallowed.
        /// </summary>
        public ICommand SendMailToCommand => new Command(async () =>
        {
            try
            {
                var msg = new SendEmail();
                var adresses = new List<string> { "contact@support.example" };
                await msg.SendEmailTo(TranslateService.ProvideValue("Subject").ToString(), "", adresses);
            }
            catch (Exception ex)
            {
                var _trackingService = new AppCenterAnalyticsService();
                _trackingService.TrackError(ex);
            }
        });

    }
}
