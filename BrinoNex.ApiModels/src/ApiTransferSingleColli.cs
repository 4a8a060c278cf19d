/*
 * Single-barcode form of ApiTransferCollis, holding a source SSCC, a target SSCC and one barcode.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTransferSingleColli
    {
        public string FromSSCC { get; set; }
        public string ToSSCC { get; set; }
        public string Barcode { get; set; }
    }

}
