/*
 * Flat record of one unit at a location, holding its SSCC, location id and number, colli, weights,
 * packaging, batch, pick code and best-before date. ApiTicketLocationUnit embeds it through its
 * LocationUnit property.
 */
namespace BrinoNex.ApiModels
{
    using System;

    public class ApiLocationUnit
    {
        public int Id { get; set; }
        public int Location_Id { get; set; }
        public bool InBuilding { get; set; }
        /// <summary>
        /// ColliAmount is a decimal while ScannedColli is an int, so a fractional expected amount
        /// can sit beside a whole scanned count.
        /// </summary>
        public decimal ColliAmount { get; set; }
        public int ScannedColli { get; set; }
        public decimal Bruto { get; set; }
        public decimal Netto { get; set; }
        public int Emballage_Id { get; set; }
        public string SSCC { get; set; }
        public string EmballageName { get; set; }
        /// <summary>
        /// If it is never set, this holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime BestBeforeDate { get; set; }
        public string PickCode { get; set; }
        public string BatchName { get; set; }
        public string BatchInternalNumber { get; set; }
        public string LocationNumber { get; set; }
        public bool IsTransfer { get; set; }
    }
}
