using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class UnitMovementService
    {
        /// <summary>
        /// A pallet moved in for a ticket line: "true", "false" or "showlabel".
        /// </summary>
        public static Task<string> PutUnitMovement(ApiUnitMovement unitMovement)
        {
            return ApiClient.Put<string>("api/unitmovements", unitMovement);
        }

        /// <summary>
        /// A plain move: "true" or "false".
        /// </summary>
        public static Task<string> PostUnitMovement(ApiUnitMovement unitMovement)
        {
            return ApiClient.Post<string>("api/unitmovements", unitMovement);
        }
    }
}
