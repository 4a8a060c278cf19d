/*
 * Holds a ticket id and an SSCC, the same fields as ApiLoadRequest.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLoadConfirm
    {
        public int Ticket_Id { get; set; }
        public string SSCC { get; set; }
    }
}
