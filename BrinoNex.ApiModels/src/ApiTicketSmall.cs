/*
 * Minimal ticket view holding the id, number, customer name and customer reference.
 */
namespace BrinoNex.ApiModels
{
    public class ApiTicketSmall  // สำหรับเลือก Ticket
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string CustomerName { get; set; }
        public string CustomerCustomerReference { get; set; }
    }

}
