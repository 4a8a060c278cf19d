/*
 * Holds a source SSCC, a printer id given as a plain int, and one colli barcode.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTransferColliToNewPallet
    {
        public string FromSSCC { get; set; }
        public int Printer { get; set; }
        public string Barcode { get; set; }
    }

}
