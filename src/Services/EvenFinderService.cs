/*
 * Posts an event search to the Event/FindEvents endpoint through the base-class request helper. It
 * returns the server's result, or an empty EventFinderDto when the response reports failure.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models;
using QuasaNex.Mobile.Models.Dtos.UserEventFinder;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class EvenFinderService : BaseHttpService
    {
        private readonly string _baseController;
        public EvenFinderService()
        {
            _baseController = "/Event";
        }
        public async Task<EventFinderDto> GetEvents(EventFinderModel eventFinder)
        {

            var response = await SendRequestAsync<ResponseDto<EventFinderDto>>(
                 new System.Uri($"{Settings.ApiServer}{_baseController}/FindEvents"),
                 HttpMethod.Post, null, eventFinder, true);

            // On failure, callers get a newly created empty DTO instead of the response's Result.
            if (!response.Success)
            {
                return new EventFinderDto();
            }
            return response.Result;
        }

    }
}
