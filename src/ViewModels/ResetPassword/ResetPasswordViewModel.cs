/*
 * Drives the password-reset screen. The reset command checks network access, validates Model
 * against the page, and asks the email service to send a reset to Model.Username. On success it
 * shows a translated confirmation and goes back to login. Errors go to analytics, and IsBusy is
 * cleared two seconds after every attempt.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Models.Dtos.Email;
using QuasaNex.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QuasaNex.Mobile.ViewModels.ResetPassword
{
    public class ResetPasswordViewModel : BaseViewModel
    {
        private readonly DialogService _dialogService;
        private readonly EmailService _emailService;
        private TranslateExtension _translateExtension;

        #region Properties
        private string _username;
        /// <summary>
        /// Not read by the reset command, which sends Model.Username instead.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set { SetObservableProperty(ref _username, value); }
        }

        private ResetPasswordModel _model;
        public ResetPasswordModel Model
        {
            // Created lazily on first read, so bindings and validation share one instance for the
            // view model's lifetime.
            get { return _model ??= new Models.ResetPasswordModel(); }
        }
        #endregion

        #region Commands
        private Command _goLoginCommand;
        private Command _resetCommand;

        public ICommand GoLoginCommand =>
                    _goLoginCommand ?? (_goLoginCommand = new Command(async () => await ExecuteGoLoginCommand()));

        public ICommand ResetCommand =>
                    _resetCommand ?? (_resetCommand = new Command(async () => await ExecuteResetCommand()));

        #endregion

        public ResetPasswordViewModel(INavService navService,
            IAnalyticsService analyticsService) : base(navService, analyticsService)
        {
            _dialogService = new DialogService();
            _emailService = new EmailService();
            _translateExtension = new TranslateExtension();
        }

        public override async Task Init()
        {
        }

        private async Task ExecuteResetCommand()
        {
            try
            {
                if (await isOnline())
                {
                    // An invalid form returns here with IsBusy still false, but the finally block
                    // still waits two seconds.
                    if (!ModelValidationHelper.IsFormValid(Model, Page))
                        return;

                    IsBusy = true;

                    if (await _emailService.Reset(new ResetPasswordOutput
                    {
                        ToEmail = Model.Username
                    }))
                    {
                        // Only reached when Reset returns true; a false result shows nothing and
                        // leaves the user on this page.
                        await _dialogService.ShowMessage(_translateExtension.ProvideValue("ResetPasswordConfirmation").ToString(), _translateExtension.ProvideValue("Title").ToString(), _translateExtension.ProvideValue("TextButtonAlertOk").ToString(), null);
                        await ExecuteGoLoginCommand();
                    }
                }
            }
            catch (Exception ex)
            {
                _ = new AppCenterAnalyticsService().TrackError(ex);
            }
            finally
            {
                // Runs on every exit, including offline, invalid-form and error paths.
                await Task.Delay(2000);
                IsBusy = false;
            }
        }

        private async Task ExecuteGoLoginCommand()
        {
            // Going to login means going back through the inherited back command.
            await ExecuteGoBackCommand();
        }

        private async Task<bool> isOnline()
        {
            // Any access level other than None counts as online, including local-only or
            // constrained access.
            if (Connectivity.NetworkAccess != NetworkAccess.None)
                return true;
            else {
                await _dialogService.ShowMessage(_translateExtension.ProvideValue("Internet").ToString(), _translateExtension.ProvideValue("Title").ToString(), _translateExtension.ProvideValue("TextButtonAlertOk").ToString(), null);

                return false;
            }
        }
    }
}
