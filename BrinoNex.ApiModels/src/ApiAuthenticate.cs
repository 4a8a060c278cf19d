/*
 * A plain data holder pairing an email address with a password.
 */
namespace BrinoNex.ApiModels
{
    public class ApiAuthenticate
    {
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }
}
