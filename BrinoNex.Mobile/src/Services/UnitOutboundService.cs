/*
 * Posts an outbound pallet to one of two routes and returns the server's raw result string. Unlike
 * ApiClient.Post, failures are not turned into null: a caller can tell "error" (unreachable) from
 * "error-server" (refused) and from the server's own codes.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class UnitOutboundService
    {
        public static Task<string> PostUnitOutbound(ApiUnitOutbound unitOutbound)
        {
            return Send("api/unitoutbound", unitOutbound);
        }

        public static Task<string> Prepare(ApiUnitOutbound unitOutbound)
        {
            return Send("api/unitoutbound/prepare", unitOutbound);
        }

        /// <summary>
        /// The server's result string; "error" when it cannot be reached, "error-server" when it
        /// fails.
        /// </summary>
        static async Task<string> Send(string path, ApiUnitOutbound unitOutbound)
        {
            try
            {
                var response = await ApiClient.SendAsync(HttpMethod.Post, path, unitOutbound);
                // The body text is returned as it arrives, without JSON parsing.
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : "error-server";
            }
            catch (Exception)
            {
                return "error";
            }
        }
    }
}
