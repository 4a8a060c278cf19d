/*
 * One stock line of a ticket, with target amounts (emballage count, colli per emballage, colli,
 * and netto and bruto with their maxima) and article settings for label codes, SSCC generation and
 * colli asking or scanning. The location units assigned to the line sit in
 * TicketStockLineLocationUnits, which stays null until it is set.
 */
namespace BrinoNex.ApiModels
{
    using System;
    using System.Collections.Generic;

    public class ApiTicketStockLine
    {
        public int Id { get; set; }
        public bool FreeChoice { get; set; }
        public int Ticket_Id { get; set; }
        public ApiRepackType RepackType { get; set; }
        public ProcessingState ProcessingState { get; set; }
        public int EmballageAmount { get; set; }
        public int ColliPerEmballage { get; set; }
        public decimal ColliAmount { get; set; }
        public decimal Netto { get; set; }
        public decimal MaxNetto { get; set; }
        public decimal Bruto { get; set; }
        public decimal MaxBruto { get; set; }
        public string PickCode { get; set; }
        /// <summary>
        /// If THT is never set, it holds DateTime.MinValue.
        /// </summary>
        public DateTime THT { get; set; }
        public string ArticleName { get; set; }
        public string ArticleNumberInternal { get; set; }
        public string EmballageName { get; set; }
        public string ArticleLabelStartCode { get; set; }
        public bool ArticleGenerateSSCC { get; set; }
        /// <summary>
        /// The false initializer matches the default bool value, so it behaves the same as leaving
        /// the initializer out.
        /// </summary>
        public bool ArticleAskColli { get; set; } = false;
        public bool ArticleScanColli { get; set; }
        public int Units { get; set; }

        public List<ApiTicketLocationUnit> TicketStockLineLocationUnits { get; set; }
    }
}
