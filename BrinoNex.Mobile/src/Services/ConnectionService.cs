/*
 * Checks server availability by calling /api/available through ApiClient.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class ConnectionService
    {
        /// <summary>
        /// Returns true only for a success status whose body contains "yes"; error statuses, other
        /// bodies and any thrown exception, such as a network failure, all give false.
        /// </summary>
        public static async Task<bool> IsConnected()
        {
            bool connected = false;

            try
            {
                HttpResponseMessage response = await ApiClient.GetAsync("/api/available");

                if (response.IsSuccessStatusCode)
                {
                    string responseText = await response.Content.ReadAsStringAsync();
                    connected = responseText.Contains("yes");
                }
            }
            catch (Exception) { }
            return connected;
        }
    }
}
