/*
 * Typed ticket calls through ApiClient: tickets by type, per-line status, and the load-check
 * routes. Each one returns null when the server cannot be reached or answers with an error status,
 * so callers must test for null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;
using BrinoNex.Mobile.ViewModels;

namespace BrinoNex.Mobile.Services
{
    public class TicketService
    {
        /// <summary>
        /// The full tickets of one type, with their lines and each line's planned pallets.
        /// </summary>
        public static Task<List<ApiTicketViewModel>> ForType(ApiTicketType ticketType)
        {
            // The enum goes into the query by its name, for example type=Outbound, not as its
            // number.
            return ApiClient.Get<List<ApiTicketViewModel>>("api/tickets?type=" + ticketType);
        }

        public static Task<List<ApiTicketLineStatus>> TicketStatus(int ticketId)
        {
            return ApiClient.Get<List<ApiTicketLineStatus>>("api/tickets/" + ticketId + "/status");
        }

        public static Task<List<ApiCheckTicket>> ForCheck()
        {
            return ApiClient.Get<List<ApiCheckTicket>>("api/tickets/check");
        }

        /// <summary>
        /// This uses the same path as ForCheck: GET lists the tickets to load, while POST checks
        /// one pallet.
        /// </summary>
        public static Task<ApiLoadResponse> Check(ApiLoadRequest request)
        {
            return ApiClient.Post<ApiLoadResponse>("api/tickets/check", request);
        }

        public static Task<ApiLoadConfirmResponse> Confirm(ApiLoadConfirm confirm)
        {
            return ApiClient.Post<ApiLoadConfirmResponse>("api/tickets/confirm", confirm);
        }
    }
}
