/*
 * Entry type for ApiCheckTicket.Pallets, holding an SSCC, a scanned flag and a colli count.
 */
namespace BrinoNex.ApiModels
{
    public class ApiCheckPallet
    {
        public string SSCC { get; set; }
        public bool Scanned { get; set; }
        public int Colli { get; set; }
    }
}
