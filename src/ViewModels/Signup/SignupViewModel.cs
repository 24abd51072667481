/*
 * Runs the sign-up screen. Init loads categories, audiences and languages into three pickers and
 * keeps the raw language list. Registering copies the picker selections into Signup, validates it
 * and creates the account. It then signs in to store the API token, saves the chosen categories
 * and audiences as preferences, and switches the app culture to the selected language. Finally it
 * opens the login page and calls RemoveLastView. Failures go to analytics, and IsBusy is cleared
 * two seconds after every attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using QuasaNex.Mobile.ControlModels;
using QuasaNex.Mobile.ExtensionMethods;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Models.Dtos.Account;
using QuasaNex.Mobile.Models.Dtos.Multilingual;
using QuasaNex.Mobile.Models.Dtos.TokenAuth;
using QuasaNex.Mobile.Models.Dtos.UserPreference;
using QuasaNex.Mobile.Resources;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.ViewModels.Login;
using Plugin.Multilingual;
using System.Globalization;

namespace QuasaNex.Mobile.ViewModels.Signup
{
    public class SignupViewModel : ValidationViewModel
    {
        private readonly CategoryService _categoryService;
        private readonly AudienceService _audienceService;
        private readonly PreferenceService _preferenceService;
        private readonly SignupService _signupService;
        private readonly LoginService _loginService;
        private readonly LanguageService _languageService;
        private readonly DialogService _dialogService;
        /// <summary>
        /// Kept from Init so registration can map the selected language Id back to its Name; stays
        /// null if Init threw before the language call finished.
        /// </summary>
        private List<LanguageInput> _serverLanguages;
        private TranslateExtension translateExtension;

        public SignupViewModel(INavService navService,
            IAnalyticsService analyticsService) : base(navService, analyticsService)
        {
            _categoryService = new CategoryService();
            _audienceService = new AudienceService();
            _preferenceService = new PreferenceService();
            _signupService = new SignupService();
            _languageService = new LanguageService();
            _loginService = new LoginService();
            _dialogService = new DialogService();
            translateExtension = new TranslateExtension();
        }

        #region Properties
        /// <summary>
        /// The model that validation checks and registration reads; the Name, Surname, Username,
        /// Password and ConfirmPassword properties below are not used by registration.
        /// </summary>
        public Models.Signup Signup { get; set; } = new Models.Signup();

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetObservableProperty(ref _name, value); }
        }

        private string _surname;
        public string Surname
        {
            get { return _surname; }
            set { SetObservableProperty(ref _surname, value); }
        }

        private string _username;
        public string Username
        {
            get { return _username; }
            set { SetObservableProperty(ref _username, value); }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { SetObservableProperty(ref _password, value); }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetObservableProperty(ref _confirmPassword, value); }
        }

        /// <summary>
        /// Init assigns a new instance to each picker through its setter before filling it.
        /// </summary>
        private ListPopUpItemControModel _categories = new ListPopUpItemControModel();
        public ListPopUpItemControModel Categories
        {
            get { return _categories; }
            set { SetObservableProperty(ref _categories, value); }
        }

        private ListPopUpItemControModel _audiences = new ListPopUpItemControModel();
        public ListPopUpItemControModel Audiences
        {
            get { return _audiences; }
            set { SetObservableProperty(ref _audiences, value); }
        }

        private ListPopUpItemControModel _languages = new ListPopUpItemControModel();
        public ListPopUpItemControModel Languages
        {
            get { return _languages; }
            set { SetObservableProperty(ref _languages, value); }
        }

        #endregion

        #region Commands

        private Command _registerCommand;
        public ICommand RegisterCommand =>
            _registerCommand ?? (_registerCommand = new Command(async () => await ExecuteRegisterCommand()));

        private Command _goLoginCommand;

        public ICommand GoLoginCommand =>
            _goLoginCommand ?? (_goLoginCommand = new Command(async () => await ExecuteGoLoginCommand()));

        private async Task ExecuteRegisterCommand()
        {
            try
            {
                if (isOnline())
                {
                    // Selections are copied into Signup before validation, so the form rules can
                    // see what was chosen in each picker.
                    Signup.Audiences = Audiences.GetSelectedItems();
                    Signup.Categories = Categories.GetSelectedItems();
                    Signup.Languages = Languages.GetSelectedItems();
                    if (!ModelValidationHelper.IsFormValid(Signup, Page))
                        return;

                    IsBusy = true;

                    //Create user
                    var signup = await _signupService.Register(new RegisterOutput { Name = Signup.Name, Surname = Signup.Surename, UserName = Signup.Username, EmailAddress = Signup.Username, Password = Signup.Password });

                    // UserName and EmailAddress both take Signup.Username, so the entered username
                    // doubles as the email. When the server reports the account cannot log in, the
                    // method returns without signing in or navigating, and finally still clears
                    // IsBusy.
                    if (!signup.CanLogin)
                        return;

                    //Login
                    var login = await _loginService.Authenticate(new AuthenticateOutput
                    {
                        UserNameOrEmailAddress = Signup.Username,
                        Password = Signup.Password
                    });

                    // Set before ManagePreferences runs, so the new token is already in Settings
                    // for that call.
                    Settings.ApiAuthToken = login.AccessToken;

                    //Create preferences
                    await _preferenceService.ManagePreferences(new PreferencesDto
                    {
                        Categories = Categories.GetSelectedItems(),
                        Audiences = Audiences.GetSelectedItems()
                    });

                    //Save Language
                    Settings.ApplicationLanguage = _serverLanguages.First(l => l.Id == Languages.GetSelectedItems().First()).Name;
                    // Only the first selected language counts: its Id is looked up in
                    // _serverLanguages, and that entry's Name becomes both the saved setting and
                    // the culture name. For example, selecting Id 2 uses the Name of the server
                    // language whose Id is 2. If no Id matches, First throws and the catch runs
                    // after the account and preferences already exist; an unknown culture name
                    // throws the same way.
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(Settings.ApplicationLanguage);
                    // AppResources is pointed at the same culture, so later resource lookups use
                    // the chosen language.
                    AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

                    // Cleared before navigating; the finally block clears it again after the
                    // delay.
                    IsBusy = false;

                    await ExecuteGoLoginCommand();
                }
                else
                {
                    // Offline: only a translated message is shown, and nothing is sent to the
                    // server.
                    await _dialogService.ShowMessage(translateExtension.ProvideValue("Internet").ToString(), translateExtension.ProvideValue("Title").ToString(), translateExtension.ProvideValue("TextButtonAlertOk").ToString(), null);
                }
            }
            catch (Exception ex)
            {
                _ = new AppCenterAnalyticsService().TrackError(ex);
            }
            finally
            {
                // Runs on every exit, including validation failures, a CanLogin of false, and
                // errors.
                await Task.Delay(2000);
                IsBusy = false;
            }
        }

        private async Task ExecuteGoLoginCommand()
        {
            // Called both after a successful registration and from GoLoginCommand; navigation to
            // login happens before RemoveLastView.
            await NavService.NavigateTo<LoginViewModel>();
            await NavService.RemoveLastView();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the three pickers from the server. If one call fails, the pickers after it stay
        /// empty and registering asks for a choice in each of them.
        /// </summary>
        public override async Task Init()
        {
            try
            {
                Categories = new ListPopUpItemControModel();
                // Each item takes the server Id as its Id, so selections map back to server
                // records. Categories and audiences show Description, and languages show
                // DisplayName.
                Categories.AddRange((await _categoryService.GetAll()).Select(c => new PopUpItemControlModel
                {
                    Id = c.Id,
                    Text = c.Description
                }).ToList());
                Audiences = new ListPopUpItemControModel();
                Audiences.AddRange((await _audienceService.GetAll()).Select(c => new PopUpItemControlModel
                {
                    Id = c.Id,
                    Text = c.Description
                }).ToList());
                // If this or an earlier call throws, _serverLanguages stays null; registration
                // reads it only after validation passes.
                _serverLanguages = await _languageService.GetAll();
                Languages = new ListPopUpItemControModel();
                Languages.AddRange(_serverLanguages.Select(c => new PopUpItemControlModel
                {
                    Id = c.Id,
                    Text = c.DisplayName
                }).ToList());
            }
           catch (Exception ex)
            {
                _ = new AppCenterAnalyticsService().TrackError(ex);
            }
        }
        public bool isOnline()
        {
            // Any access other than None counts as online. Unlike the reset screen's check, this
            // one shows no message; the caller does.
            if (Connectivity.NetworkAccess != NetworkAccess.None)
                return true;
            else
                return false;
        }
        #endregion
    }
}
