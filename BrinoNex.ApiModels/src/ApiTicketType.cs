/*
 * Ticket directions; Inwards is 0, so an unset ApiTicketType reads as Inwards.
 */
namespace BrinoNex.ApiModels
{
    public enum ApiTicketType
    {
        Inwards,
        Outbound,
        Internal
    }

}
