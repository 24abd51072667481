/*
 * Backs the login screen. The login command validates the Login model, checks connectivity and
 * authenticates through LoginService. On a valid result it stores the token, user id and full name
 * in Settings, then requests permissions, subscribes to push notifications and moves to the
 * profile screen. Construction unsubscribes push notifications for whatever user id is already
 * stored, while the subscription after login uses the newly stored one, so Settings.UserId must be
 * written before SuscribeFirebase runs. Sign-up and password reset only navigate, and failures in
 * the login flow are reported to analytics and swallowed.
 */
using Plugin.Permissions.Abstractions;
using System;
using System.Windows.Input;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Linq;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.DependencyService;
using QuasaNex.Mobile.ViewModels.ResetPassword;

namespace QuasaNex.Mobile.ViewModels.Login
{
    public class LoginViewModel : BaseViewModel
    {
        #region Services

        private readonly LoginService _loginService;
        DialogService _dialogService;
        TranslateExtension translateExtension;
        #endregion

        #region Model
        /// <summary>
        /// Bound to the form; its Username and Password are validated and then sent unchanged to
        /// authentication.
        /// </summary>
        public LoginModel Login { get; set; } = new LoginModel();

        #endregion

        #region Command

        private Command _loginCommand;
        private Command _signupCommand;
        private Command _restorePassword;

        /// <summary>
        /// Each command is created on first read and cached, so the view keeps binding to the same
        /// instance.
        /// </summary>
        public ICommand LoginCommand =>
            _loginCommand ?? (_loginCommand = new Command(async () => await ExecuteValidateUserCommand()));

        public ICommand SignUpCommand =>
            _signupCommand ?? (_signupCommand = new Command(async () => await ExecuteGoSignupCommand()));

        public ICommand RestorePasswordCommand =>
             _restorePassword ?? (_restorePassword = new Command(async () => await ExecuteRestorePasswordCommand()));

        #endregion

        #region Constructors

        public LoginViewModel(INavService navService, IAnalyticsService analyticsService)
            : base(navService, analyticsService)
        {
            _loginService = new LoginService();
            translateExtension = new TranslateExtension();
            _dialogService = new DialogService();
            // Runs with the user id left in Settings by an earlier session, before any login here
            // replaces it.
            UnsubscribeFirebase();
        }

        #endregion

        #region Methods

        private async Task ExecuteValidateUserCommand()
        {
            try
            {
                // An invalid form returns here before IsBusy is set; the finally block still
                // clears it.
                var validationResult = ModelValidationHelper.IsFormValid(Login, Page);
                if (!validationResult) return;

                if (isOnline())
                {
                    IsBusy = true;

                    var auth = await _loginService.Authenticate(new Models.Dtos.TokenAuth.AuthenticateOutput
                    {
                        UserNameOrEmailAddress = Login.Username,
                        Password = Login.Password
                    });

                    // The busy flag is cleared as soon as authentication returns, so the
                    // permission and navigation steps below run without it. When auth.IsValid is
                    // false, nothing further happens and this method shows no message.
                    IsBusy = false;

                    if (auth.IsValid)
                    {

                        // These values must be stored before SuscribeFirebase, which reads
                        // Settings.UserId.
                        Settings.ApiAuthToken = auth.AccessToken;
                        Settings.UserId = auth.UserId;
                        Settings.FullName = auth.FullName;/*Usuario guardado*/
                        // A language is chosen only when none is stored yet. Devices with any
                        // English culture get "en"; every other culture gets "es-MX".
                        if (string.IsNullOrEmpty(Helpers.Settings.ApplicationLanguage))
                        {
                            var culture = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                            if (culture.TwoLetterISOLanguageName == "en")
                            {
                                Helpers.Settings.ApplicationLanguage = "en";
                            }
                            else
                            {
                                Helpers.Settings.ApplicationLanguage = "es-MX";
                            }
                        }
                        await ValidPermissions();
                        SuscribeFirebase();
                        await NavService.NavigateTo<Profile.ProfileViewModel>(false, true, false);
                        // After the push, the entry at the bottom of the navigation stack is
                        // removed, so the page that was root before can no longer be reached by
                        // going back.
                        Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack.ToList().FirstOrDefault());
                    }
                }
                
                else
                {
                    await _dialogService.ShowMessage(translateExtension.ProvideValue("Internet").ToString(),
                    translateExtension.ProvideValue("Title").ToString(),
                    translateExtension.ProvideValue("TextButtonAlertOk").ToString());
                }
            
            }
            catch(Exception ex)
            {
                // Exceptions from validation, authentication, permissions, navigation or dialogs
                // end here. They are tracked and not rethrown, and the finally block resets
                // IsBusy.
                var _trackingService = new AppCenterAnalyticsService();
                _trackingService.TrackError(ex);
            }
            finally { IsBusy = false; }
        }

        private async Task ExecuteGoSignupCommand()
        {
            await NavService.NavigateTo<Signup.SignupViewModel>();
        }

        #endregion

        #region Lifecycle

        public override async Task Init()
        {

        }

        #endregion

        private void SuscribeFirebase()
        {
            // Fetches the global instance of the platform push service and subscribes it with the
            // user id currently in Settings.
            Xamarin.Forms.DependencyService.Get<IPushNotificationsService>(DependencyFetchTarget.GlobalInstance).SuscribeFirebase(Helpers.Settings.UserId);
        }

        private void UnsubscribeFirebase()
        {
            Xamarin.Forms.DependencyService.Get<IPushNotificationsService>(DependencyFetchTarget.GlobalInstance).UnsubscribeFirebase(Helpers.Settings.UserId);
        }

        public bool isOnline()
        {
            // Any access level other than None, including Local, ConstrainedInternet or Unknown,
            // counts as online.
            if (Connectivity.NetworkAccess != NetworkAccess.None)
                return true;
            else
                return false;

        }
        public async Task ExecuteRestorePasswordCommand()
        {
            await NavService.NavigateTo<ResetPasswordViewModel>();
        }
    }
}
