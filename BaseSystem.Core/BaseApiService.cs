using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace BaseSystem.Core
{
    /// <summary>
    /// Sends requests to the API and reads its Response JSON, whatever the status code.
    /// </summary>
    public abstract class BaseApiService
    {
        private const string FailMessage = "Hiba történt a kérés feldolgozása közben";
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        private readonly HttpClient _httpClient;

        protected BaseApiService(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Sends the body as JSON on any verb (a null body sends none); a reply without a readable
        /// Response, or a call that throws, gives a failed Response with a fixed message.
        /// </summary>
        protected async Task<Response<T>> SendRequestAsync<T>(string verb, string path, object? body)
        {
            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(verb), path);
                if (body != null)
                {
                    request.Content = JsonContent.Create(body, body.GetType(), options: JsonOptions);
                }

                using HttpResponseMessage response = await _httpClient.SendAsync(request);
                Response<T>? result = await response.Content.ReadFromJsonAsync<Response<T>>(JsonOptions);
                return result ?? new Response<T> { Message = FailMessage };
            }
            catch (Exception)
            {
                return new Response<T> { Message = FailMessage };
            }
        }

        protected async Task<Response> SendRequestAsync(string verb, string path, object? body)
        {
            return await SendRequestAsync<object>(verb, path, body);
        }
    }
}
