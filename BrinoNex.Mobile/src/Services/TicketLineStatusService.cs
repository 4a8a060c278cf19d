/*
 * Asks the server for the pallets loaded on a stock line, putting the id in the path and returning
 * ApiClient's task unawaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class TicketLineStatusService
    {
        /// <summary>
        /// The pallets loaded on the stock line.
        /// </summary>
        public static Task<List<ApiLocationUnit>> Detail(int stockLineId)
        {
            return ApiClient.Get<List<ApiLocationUnit>>("api/ticketlines/" + stockLineId + "/units");
        }
    }
}
