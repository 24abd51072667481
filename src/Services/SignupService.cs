/*
 * Registers a new account through Account/Register. On failure it returns a result whose CanLogin
 * is false and shows a dialog. The dialog text depends on the server's error code: code 1 gets a
 * localized existing-user message, and any other code shows the server's own error details.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.Account;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class SignupService : BaseHttpService
    {
        private readonly DialogService _dialogService;
        private readonly TranslateExtension _translateExtension;
        private readonly string _accountController;

        public SignupService()
        {
            _dialogService = new DialogService();
            _translateExtension = new TranslateExtension();
            _accountController = "/Account";

        }

        /// <summary>
        /// Registers the user asynchronously.
        /// </summary>
        /// <param name="signupModel">The signup model.</param>
        /// <returns></returns>
        public async Task<RegisterInput> Register(RegisterOutput signupModel)
        {
            // The signup data is sent as the POST body with no extra headers.
            var response = await SendRequestAsync<ResponseDto<RegisterInput>>(new System.Uri($"{Settings.ApiServer}{_accountController}/Register"), HttpMethod.Post, null, signupModel);
            if (!response.Success)
            {
                // The response's Result is replaced on failure, so callers always read CanLogin
                // from the returned object.
                response.Result = new RegisterInput();
                response.Result.CanLogin = false;
                // This branch reads response.Error, so a failed response is expected to carry an
                // Error object.
                if (response.Error.Code == 1)
                {
                    // Error code 1 is answered with the localized ExistingUserMessage, the Title
                    // and an OK button text.
                    await _dialogService.ShowMessage(_translateExtension.ProvideValue("ExistingUserMessage").ToString()
                        , _translateExtension.ProvideValue("Title").ToString()
                        , _translateExtension.ProvideValue("TextButtonAlertOk").ToString());
                }
                else
                {
                    // For any other code, the server's Details text is shown under the localized
                    // title.
                    await _dialogService.ShowMessage(response.Error.Details, _translateExtension.ProvideValue("Title").ToString());
                }

            }
            return response.Result;
        }
    }
}
