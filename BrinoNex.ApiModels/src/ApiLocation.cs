/*
 * A location from the server; scans are matched against its Number or its BarCode.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLocation
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string BarCode { get; set; }
        public int Height { get; set; }
    }
}
