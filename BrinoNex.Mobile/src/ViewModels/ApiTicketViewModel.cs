/*
 * Adds a display background colour string to the ticket model's fields.
 */
using BrinoNex.ApiModels;

namespace BrinoNex.Mobile.ViewModels
{
    public class ApiTicketViewModel : ApiTicket
    {
        public string BackgroundColor { get; set; }
    }
}
