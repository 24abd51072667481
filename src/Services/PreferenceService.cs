/*
 * Saves and loads the signed-in user's preferences through the UserPreference endpoints. Saving
 * ignores the server's reply. Loading returns the server's PreferencesDto, or an empty one on
 * failure.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.UserPreference;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class PreferenceService : BaseHttpService
    {
        private readonly string _baseController;
        public PreferenceService()
        {
            _baseController = "/UserPreference";
        }

        public async Task ManagePreferences(PreferencesDto preferences)
        {
            // The response is awaited but discarded, so a failed save produces no result or
            // message here.
            await SendRequestAsync<ResponseDto<object>>(
                 new System.Uri($"{Settings.ApiServer}{_baseController}/ManagePreferences"),
                 HttpMethod.Post, null, preferences);
        }

        public async Task<PreferencesDto> GetPreferences()
        {
            // Only the URI is passed, so the method, headers and body fall back to the base
            // helper's defaults.
            var response = await SendRequestAsync<ResponseDto<PreferencesDto>>(
                 new System.Uri($"{Settings.ApiServer}{_baseController}/GetPreferences"));

            if (!response.Success)
            {
                return new PreferencesDto();
            }
            return response.Result;
        }


    }
}
