/*
 * Reads the current login information from the Session endpoint. It returns a newly created, empty
 * CurrentLoginInformation when the response reports failure.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.Session;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class SessionService : BaseHttpService
    {
        private readonly string _baseController;
        public SessionService()
        {
            _baseController = "/Session";
        }

        public async Task<CurrentLoginInformation> GetCurrentSession()
        {
            // Only the URI is given, so the request method and other options come from the base
            // helper's defaults.
            var response = await SendRequestAsync<ResponseDto<CurrentLoginInformation>>(
                 new System.Uri($"{Settings.ApiServer}{_baseController}/GetCurrentLoginInformations"));

            if (!response.Success)
            {
                return new CurrentLoginInformation();
            }
            return response.Result;
        }
    }
}
