/*
 * Holds fixed API settings as static, getter-only properties returning constant strings.
 */
namespace Albelio.Gapp3.Mobile.Api
{
    public class ServiceSettings
    {
        public static string Version { get => "1"; }
        public static string Url { get => "http://brinonex-api.example"; }
        public static string ApiKey { get => "YOUR_API_KEY"; }
    }
}
