/*
 * Builds request paths for location lookups and hands each to ApiClient.Get, returning its task
 * unawaited for the caller to await or block on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;
using BrinoNex.Mobile.Helpers;

namespace BrinoNex.Mobile.Services
{
    public class LocationsService
    {
        public static Task<List<ApiLocation>> AllForCurrentBranch()
        {
            // SettingHelper.Branch_Id is read at each call, not kept here.
            return ApiClient.Get<List<ApiLocation>>("api/locations?branchId=" + SettingHelper.Branch_Id);
        }

        /// <summary>
        /// Where the last pallet moved in for the stock line stands; null before the first.
        /// </summary>
        public static Task<ApiLocation> LastForStockLine(int stockLineId)
        {
            return ApiClient.Get<ApiLocation>("api/locations/last/stockline/" + stockLineId);
        }

        public static Task<ApiLocation> LastForSSCC(string sscc)
        {
            // A null SSCC is sent as empty; escaping keeps spaces or & from breaking the query.
            return ApiClient.Get<ApiLocation>("api/locations/last?sscc=" + Uri.EscapeDataString(sscc ?? ""));
        }
    }
}
