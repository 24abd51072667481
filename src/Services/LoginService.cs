/*
 * Authenticates a user against the TokenAuth/Authenticate endpoint. On failure it returns a result
 * marked invalid and first shows a localized error dialog. The dialog texts are resolved through a
 * TranslateExtension created once per service instance.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.TokenAuth;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class LoginService : BaseHttpService
    {
        private readonly DialogService _dialogService;
        private readonly string _tokenAuthController;
        private readonly TranslateExtension _translateExtension;

        public LoginService()
        {
            _dialogService = new DialogService();
            _tokenAuthController = "/TokenAuth";
            _translateExtension = new TranslateExtension();
        }

        /// <summary>
        /// Authenticates the specified user asynchronous.
        /// </summary>
        /// <param name="authenticateOutput">The authenticate output.</param>
        /// <returns></returns>
        public async Task<AuthenticateInput> Authenticate(AuthenticateOutput authenticateOutput)
        {
            // The URL is built from Settings.BaseApiServer rather than Settings.ApiServer, which
            // the other services use. Unlike those calls, this one passes no trailing flag.
            var response = await SendRequestAsync<ResponseDto<AuthenticateInput>>(
                new System.Uri($"{Settings.BaseApiServer}{_tokenAuthController}/Authenticate"), HttpMethod.Post, null, authenticateOutput);

            if (!response.Success)
            {
                // A failed response gets a fresh AuthenticateInput with IsValid false, so callers
                // can branch on IsValid instead of Success.
                response.Result = new AuthenticateInput();
                response.Result.IsValid = false;
                // The error dialog is awaited before returning, so the caller resumes only after
                // the message call completes. Its message, title and OK button text are looked up
                // by resource key.
                await _dialogService.ShowMessage(_translateExtension
                    .ProvideValue("LoginErrorMessage").ToString(), _translateExtension
                    .ProvideValue("Title").ToString(), _translateExtension
                    .ProvideValue("TextButtonAlertOk")
                    .ToString(), null);
            }
            return response.Result;
        }

    }
}
