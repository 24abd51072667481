/*
 * Fetches all languages from the Language/GetAll endpoint and returns them as a list. When the
 * response reports failure, it returns an empty list instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.Multilingual;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class LanguageService : BaseHttpService
    {
        private readonly string _baseController;
        public LanguageService()
        {
            _baseController = "/Language";
        }

        public async Task<List<LanguageInput>> GetAll()
        {
            // No HTTP method is passed here, so the request uses whatever the base helper does
            // with a null method.
            var response = await SendRequestAsync<ResponseDto<Collection<LanguageInput>>>(
                new System.Uri($"{Settings.ApiServer}{_baseController}/GetAll"), null, null, null, true);


            if (!response.Success)
            {
                return new List<LanguageInput>();
            }
            // Unwraps the Collection wrapper so callers receive its Items list directly.
            return response.Result.Items;
        }

    }
}
