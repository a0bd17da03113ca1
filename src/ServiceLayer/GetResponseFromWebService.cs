using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace HRMS.ServiceLayer
{
    /// <summary>
    /// Calls the HRMS web service and turns its JSON reply into the response class.
    /// Returns null when the server answers with an error or a body that is not the expected JSON;
    /// throws WebException when the server cannot be reached.
    /// </summary>
    public class GetResponseFromWebService
    {
        /// <summary>
        /// A single client is shared by every call. Nothing per request is set on it, only on each
        /// HttpRequestMessage.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        public static Task<T> GetResponse<T>(string url, string Method = "GET")
        {
            return Send<T>(new HttpRequestMessage(new HttpMethod(Method), url));
        }

        public static Task<T> GetResponsePostData<T>(string url, string json)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            // A null json is sent as an empty body rather than being rejected.
            request.Content = new StringContent(json ?? string.Empty, Encoding.UTF8, "application/json");
            return Send<T>(request);
        }

        static async Task<T> Send<T>(HttpRequestMessage request)
        {
            string body;
            try
            {
                using (request)
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        // Reached for any status outside 200–299. For a value-type T this is its
                        // zero value, not null.
                        return default(T);
                    }
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new WebException(ex.Message, ex, WebExceptionStatus.ConnectFailure, null);
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports its own timeout as a TaskCanceledException.
                throw new WebException(ex.Message, ex, WebExceptionStatus.Timeout, null);
            }

            try
            {
                // Only a JsonException is turned into default(T). Any other error reaches the
                // caller.
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}
