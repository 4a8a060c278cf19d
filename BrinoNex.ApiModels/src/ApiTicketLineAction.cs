namespace BrinoNex.ApiModels
{
    /// <summary>
    /// Next step for a ticket line, with a message shown to the user.
    /// </summary>
    public class ApiTicketLineAction
    {
        public string Message { get; set; }    // geeft info naar gebruik over actie.

        public ApiActionType Action { get; set; }
    }

}
