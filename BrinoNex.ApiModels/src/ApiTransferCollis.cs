/*
 * Names a source SSCC, a target SSCC and a list of barcodes; Barcodes stays null until it is set.
 */
using System.Collections.Generic;

namespace BrinoNex.ApiModels
{
    public class ApiTransferCollis
    {
        public string         FromSSCC { get; set; }
        public string           ToSSCC { get; set; }
        public List<string> Barcodes   { get; set; }

    }
}
