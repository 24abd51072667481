using System.Collections.Generic;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class AudienceService : BaseHttpService
    {
        private readonly string _baseController;
        public AudienceService()
        {
            _baseController = "/Audience";
        }

        /// <summary>
        /// The audiences of events; sign-up reads them before a session exists, so no token is sent.
        /// </summary>
        public async Task<List<AudiencesModel>> GetAll()
        {
            var response = await SendRequestAsync<ResponseDto<Collection<AudiencesModel>>>(
                new System.Uri($"{Settings.ApiServer}{_baseController}/GetAll"), null, null, null, true);

            // On failure an empty list is returned, so callers never receive null from here.
            if (!response.Success)
            {
                return new List<AudiencesModel>();
            }
            return response.Result.Items;
        }
    }
}
