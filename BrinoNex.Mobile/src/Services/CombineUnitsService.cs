/*
 * Posts a pallet combination to api/combine; null means the server was unreachable or refused.
 */
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class CombineUnitsService
    {
        public static Task<ApiResponse> Add(ApiCombineUnits combineUnits)
        {
            return ApiClient.Post<ApiResponse>("api/combine", combineUnits);
        }
    }
}
