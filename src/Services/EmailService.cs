/*
 * Posts the reset address as JSON to the server's Email controller and reduces the answer to its
 * Success flag; the call is anonymous, so no stored token goes with it.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.Email;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class EmailService : BaseHttpService
    {
        private readonly string _baseController;
        public EmailService()
        {
            _baseController = "/Email";
        }

        /// <summary>
        /// Asks the server to send the password-reset e-mail; true when it accepted the address.
        /// </summary>
        public async Task<bool> Reset(ResetPasswordOutput resetPassword)
        {
            var response = await SendRequestAsync<ResponseDto<object>>(
                new System.Uri($"{Settings.ApiServer}{_baseController}/ResetPassword"),
                HttpMethod.Post, null, resetPassword, true);
            // Result is ignored, and an answer without a true Success flag reads as false.
            return response.Success;
        }
    }
}
