/*
 * Pairs an error text with a location string; both are null by default.
 */
namespace BrinoNex.ApiModels
{
    public class ApiError
    {
        public string Location { get; set; }
        public string Error { get; set; }
    }
}
