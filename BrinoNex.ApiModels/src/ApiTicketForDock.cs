/*
 * Ticket number and id with total and scanned unit counts for one dock entry.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTicketForDock
    {
        public string Number { get; set; }
        public int Id { get; set; }
        public int TotalUnits { get; set; }
        public int ScannedUnits { get; set; }

    }
}
