/*
 * Holds a ticket id and an SSCC, the same two fields as ApiLoadConfirm.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLoadRequest
    {
        public int Ticket_Id { get; set; }
        public string SSCC { get; set; }
    }
}
