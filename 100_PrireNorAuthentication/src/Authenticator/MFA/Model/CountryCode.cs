/*
 * Dialing prefix with its country name, matched against recipient phone numbers.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class CountryCode
    {
        public string countryName { get; set; }
        public string countryCode { get; set; }
    }
}
