/*
 * Holds an auth token together with the user's email address and name, with no logic of its own.
 */
namespace BrinoNex.ApiModels
{
    public class ApiAuthenticationResult
    {
        public string AuthToken { get; set; }
        public string EmailAddress { get; set; }
        public string Name { get; set; }
    }
}
