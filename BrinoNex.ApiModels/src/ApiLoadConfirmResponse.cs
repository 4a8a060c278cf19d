/*
 * Reply with a validity flag, a message, and total versus scanned unit counts.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLoadConfirmResponse
    {
        public bool Valid { get; set; }
        public string Message { get; set; }
        public int TotalUnits { get; set; }
        public int ScannedUnits { get; set; }
    }
}
