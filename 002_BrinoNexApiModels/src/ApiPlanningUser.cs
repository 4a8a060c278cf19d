namespace BrinoNex.ApiModels
{
    /// <summary>
    /// Sign-in request made with email address and password.
    /// </summary>
    public class ApiAuthenticate
    {
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Result of a successful sign-in, with the token for later calls.
    /// </summary>
    public class ApiAuthenticationResult
    {
        public string AuthToken { get; set; }
        public string EmailAddress { get; set; }
        public string Name { get; set; }
    }
}
