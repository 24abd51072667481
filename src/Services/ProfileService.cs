/*
 * Posts a profile object with a header dictionary built once per instance and returns the helper's
 * ResponseResult as received.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuasaNex.Mobile.Shared;

namespace QuasaNex.Mobile.Services
{
    public class ProfileService : BaseHttpService
    {
        /// <summary>
        /// Created in the constructor and reused by every SubmitProfile call on this instance.
        /// </summary>
        private readonly IDictionary<string, string> _headers;
      
        public ProfileService()
        {
            _headers = new Dictionary<string, string>();
            _headers.Add("", "");
        }

        public async Task<ResponseResult<string>> SubmitProfile(ProfileService signupModel)
        {
            var result = await SendRequestAsync<ResponseResult<string>>(new System.Uri("ww.sampleapp.example"), System.Net.Http.HttpMethod.Post, _headers, signupModel);
            // No Success check happens here; callers inspect the returned result themselves.
            return result;
        }

    }
}
