/*
 * Netto weight and colli count, each given as an expected value beside a scanned value.
 */
namespace BrinoNex.ApiModels
{
    public class ApiPalletStatus
    {
        public decimal NettoWeight { get; set; }
        public decimal NettoWeightScanned { get; set; }
        public int ColliAmount { get; set; }
        public int ColliScanned { get; set; }
    }
}
