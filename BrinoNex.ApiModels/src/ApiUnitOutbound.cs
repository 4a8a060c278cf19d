/*
 * Outbound scan record that links a stock line, its ticket-location-unit row and a location unit.
 * It holds colli, weights, an in-building flag, repack details, temperature and label-printing
 * options.
 */
namespace BrinoNex.ApiModels
{
    using System;

    public class ApiUnitOutbound
    {
        public int Id { get; set; }
        public string Barcode { get; set; }    // barcode of all colli's.
        public DateTime MovedOnTime { get; set; }
        public int TicketStockLine_Id { get; set; }
        public int TicketStockLineLocationUnit_Id { get; set; }
        public int LocationUnit_Id { get; set; }
        public int Colli { get; set; }
        public decimal Bruto { get; set; }
        public decimal Netto { get; set; }
        public bool InBuilding { get; set; }
        public string ScanLabelBarcodes { get; set; }    // barcode of all colli scanned
        public bool GeneratorNewSSCLabel { get; set; }
        public int Printer_Id { get; set; }
        /// <summary>
        /// IsRepacked is a flag separate from RepackType, and this class does not derive one from
        /// the other.
        /// </summary>
        public bool IsRepacked { get; set; }
        /// <summary>
        /// None is also the 0 member, so this initializer matches the value an unset field would
        /// have.
        /// </summary>
        public ApiRepackType RepackType { get; set; } = ApiRepackType.None;
        public decimal Temp { get; set; }  // temperatuur
    }
}
