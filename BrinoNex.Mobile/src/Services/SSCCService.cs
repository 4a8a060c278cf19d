using System;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class SSCCService
    {
        /// <summary>
        /// Puts the pallet on the server's wait list and gives its details.
        /// </summary>
        public static Task<ApiLocationUnitInfo> SetOnList(string sscc)
        {
            return ApiClient.Post<ApiLocationUnitInfo>("api/sscc/waitlist?sscc=" + Uri.EscapeDataString(sscc ?? ""), null);
        }

        public static Task<ApiLocationUnitInfo> Details(string sscc)
        {
            return ApiClient.Get<ApiLocationUnitInfo>("api/sscc?sscc=" + Uri.EscapeDataString(sscc ?? ""));
        }
    }
}
