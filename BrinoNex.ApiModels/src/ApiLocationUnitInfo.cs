/*
 * Lookup result for a unit, with a Found flag beside customer, article, batch, location, weights
 * and a Blocked flag. DateIn is text rather than a DateTime, and ColliAmount is an int here,
 * unlike the decimal in ApiLocationUnit.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLocationUnitInfo
    {
        public bool Found { get; set; }
        public string SSCC { get; set; }
        public string Customer { get; set; }
        public int ColliAmount { get; set; }
        public decimal Netto { get; set; }
        public decimal Bruto { get; set; }
        public string Batch { get; set; }
        public string Article { get; set; }
        public string Location { get; set; }
        public string DateIn { get; set; }
        public bool Blocked { get; set; }
    }
}
