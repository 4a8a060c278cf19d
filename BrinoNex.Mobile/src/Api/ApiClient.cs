using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Albelio.Gapp3.Mobile.Api;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BrinoNex.Mobile.Api
{
    /// <summary>
    /// The app's one HttpClient, pointed at the ApiUrl preference that SettingsPage saves.
    /// </summary>
    public static class ApiClient
    {
        static HttpClient client;

        static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    var newClient = new HttpClient { BaseAddress = new Uri(Preferences.Get("ApiUrl", ServiceSettings.Url)) };
                    newClient.DefaultRequestHeaders.Add("ApiKey", ServiceSettings.ApiKey);
                    newClient.DefaultRequestHeaders.Add("Version", ServiceSettings.Version);
                    client = newClient;
                }
                return client;
            }
        }

        /// <summary>
        /// Drops the client, so the next call uses the address stored by then.
        /// </summary>
        public static void Clear()
        {
            client = null;
        }

        public static Task<HttpResponseMessage> GetAsync(string path)
        {
            return SendAsync(HttpMethod.Get, path);
        }

        /// <summary>
        /// Sends body as JSON; throws when the server cannot be reached.
        /// </summary>
        public static async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return await Client.SendAsync(request);
        }

        public static Task<T> Get<T>(string path)
        {
            return Read<T>(HttpMethod.Get, path, null);
        }

        public static Task<T> Post<T>(string path, object body)
        {
            return Read<T>(HttpMethod.Post, path, body);
        }

        public static Task<T> Put<T>(string path, object body)
        {
            return Read<T>(HttpMethod.Put, path, body);
        }

        /// <summary>
        /// The answer as T (a string as the server wrote it), or default when the server cannot
        /// be reached or refuses.
        /// </summary>
        static async Task<T> Read<T>(HttpMethod method, string path, object body)
        {
            try
            {
                var response = await SendAsync(method, path, body);
                if (!response.IsSuccessStatusCode)
                {
                    return default(T);
                }
                var text = await response.Content.ReadAsStringAsync();
                return typeof(T) == typeof(string) ? (T)(object)text : JsonConvert.DeserializeObject<T>(text);
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
