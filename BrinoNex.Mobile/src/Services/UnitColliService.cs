using System;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class UnitColliService
    {
        public static Task<ApiPalletStatus> Get(string sscc)
        {
            return ApiClient.Get<ApiPalletStatus>("api/collis?sscc=" + Uri.EscapeDataString(sscc ?? ""));
        }

        /// <summary>
        /// Registers the box label on the pallet.
        /// </summary>
        public static Task<bool> Add(ApiUnitColli unitColli)
        {
            return ApiClient.Post<bool>("api/collis", unitColli);
        }

        /// <summary>
        /// "true", or the server's message saying why not.
        /// </summary>
        public static Task<string> SingleTransfer(ApiTransferSingleColli transfer)
        {
            return ApiClient.Post<string>("api/collis/transfer", transfer);
        }

        /// <summary>
        /// Moves the listed boxes, or with none listed every box of the from-pallet: "true", or
        /// the server's message saying why not.
        /// </summary>
        public static Task<string> TransferCollis(ApiTransferCollis transfer)
        {
            return ApiClient.Post<string>("api/collis/transfer/all", transfer);
        }

        /// <summary>
        /// Data holds the new pallet's SSCC.
        /// </summary>
        public static Task<ApiResponse> TransferColliNew(ApiTransferColliToNewPallet transfer)
        {
            return ApiClient.Post<ApiResponse>("api/collis/transfer/new", transfer);
        }
    }
}
