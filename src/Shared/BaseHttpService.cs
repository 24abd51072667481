using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuasaNex.Mobile.Helpers;

namespace QuasaNex.Mobile.Shared
{
    public abstract class BaseHttpService
    {
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Sends one request with the body as JSON and reads the JSON answer into T whatever the
        /// status code, since the server sends its error object with 4xx and 5xx answers too. The
        /// stored token goes with every call that is not anonymous.
        /// </summary>
        protected async Task<T> SendRequestAsync<T>(Uri uri, HttpMethod method = null, IDictionary<string, string> headers = null, object body = null, bool anonymous = false)
        {
            using (var request = new HttpRequestMessage(method ?? HttpMethod.Get, uri))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (!anonymous && !string.IsNullOrEmpty(Settings.ApiAuthToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.ApiAuthToken);
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        request.Headers.Add(header.Key, header.Value);
                    }
                }
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }
                using (var response = await _client.SendAsync(request))
                {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
        }
    }
}
