/*
 * Ticket header holding customer, shipper, origin, dock, vehicle and memo fields, the type and
 * state enums, and the stock lines in TicketStockLines. ApiCheckTicket derives from it and adds
 * loading counts.
 */
namespace BrinoNex.ApiModels
{
    using System.Collections.Generic;

    public class ApiTicket
    {
        public int Id { get; set; }
        public int Customer_Id { get; set; }
        public string CustomerName { get; set; }
        public string Number { get; set; }
        public string ShipperName { get; set; }
        public string OriginName { get; set; }
        public string DockNumber { get; set; }
        public int DockLocation_Id { get; set; }
        public string PreloadLocationNumber { get; set; }
        public string Memo { get; set; }
        public string VehicleIdentifier { get; set; }
        public decimal Temperature { get; set; }
        public decimal Weight { get; set; }
        public ApiTicketType TicketType { get; set; }
        public ProcessingState ProcessingState { get; set; }
        /// <summary>
        /// Move is the first member of TicketProcessingType, so this initializer gives the same 0
        /// value an unset field would have.
        /// </summary>
        public TicketProcessingType TicketProcessingType { get; set; } = TicketProcessingType.Move;
        public string OrderNumber { get; set; }
        public string OriginAdditionalMemo { get; set; }
        public string LoadingListMemo { get; set; }
        public bool StockDone { get; set; }

        /// <summary>
        /// Null until it is assigned, because no empty list is created here.
        /// </summary>
        public List<ApiTicketStockLine> TicketStockLines { get; set; }


    }
}
