/*
 * Thin wrappers over ApiClient for the printer list and label printing; a failure gives null or
 * false, not an exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Api;

namespace BrinoNex.Mobile.Services
{
    public class PrinterService
    {
        public static Task<List<ApiPrinter>> All()
        {
            return ApiClient.Get<List<ApiPrinter>>("api/printers");
        }

        /// <summary>
        /// Prints the pallet's label on the printer.
        /// </summary>
        public static Task<bool> PrintLabel(string sscc, int printerId)
        {
            // Sends no body: the SSCC is escaped into the query, and a null SSCC goes as empty.
            return ApiClient.Post<bool>("api/printers/" + printerId + "/labels?sscc=" + Uri.EscapeDataString(sscc ?? ""), null);
        }
    }
}
