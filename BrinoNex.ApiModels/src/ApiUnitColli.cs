/*
 * All three strings start empty rather than null, so readers need no null check unless a caller
 * assigns null.
 */
namespace BrinoNex.ApiModels
{
    public class ApiUnitColli
    {
        public string Barcode { get; set; } = string.Empty;
        public string ScanLabelBarcodes { get; set; } = string.Empty;
        public string Printer { get; set; } = string.Empty;
    }
}
