/*
 * Links a ticket line to an ApiLocationUnit and holds the line's own colli, weights, transfer flag
 * and repack type beside the stored values of that unit.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTicketLocationUnit
    {
        public int Id { get; set; }
        public decimal Colli { get; set; }
        public decimal Netto { get; set; }
        public decimal Bruto { get; set; }
        public bool IsTransferPallet { get; set; }
        public ApiRepackType RepackType { get; set; }
        public ApiLocationUnit LocationUnit { get; set; }
    }

}
