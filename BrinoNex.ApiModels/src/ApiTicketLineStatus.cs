/*
 * Progress of one ticket line: loaded netto, brutto, colli and units, the scanned numbers joined
 * into one string, and the next ApiTicketLineAction to perform.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTicketLineStatus
    {
        public int Id { get; set; }
        public decimal LoadedNetto { get; set; }
        public decimal LoadedBrutto { get; set; }
        public int LoadedColli { get; set; }
        public int LoadedUnits { get; set; }
        public string ScannedNumbers { get; set; }
        public ApiTicketLineAction NextAction { get; set; }
    }
}
