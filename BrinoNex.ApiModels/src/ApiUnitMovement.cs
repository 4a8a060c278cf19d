/*
 * Records one barcode moving to a location, tied to a ticket and a stock line, with colli,
 * weights, scanned label barcodes, temperature and printing options.
 */
namespace BrinoNex.ApiModels
{
    using System;

    public class ApiUnitMovement
    {
        public int Id { get; set; }
        public string Barcode { get; set; }
        public int Location_Id { get; set; }
        /// <summary>
        /// If it is never set, this stays DateTime.MinValue.
        /// </summary>
        public DateTime MovedOnTime { get; set; }
        public int Ticket_Id { get; set; }
        public int TicketStockLine_Id { get; set; }
        public int Colli { get; set; }
        public decimal Bruto { get; set; }
        public decimal Netto { get; set; }
        public string ScanLabelBarcodes { get; set; }    // barcode of all colli scanned
        public decimal Temp { get; set; }  // temperatuur
        public int Printer_Id { get; set; }
        /// <summary>
        /// This flag is stored apart from Printer_Id, and nothing in this class links the two.
        /// </summary>
        public bool PrintSSCCLabel { get; set; }
    }
}
