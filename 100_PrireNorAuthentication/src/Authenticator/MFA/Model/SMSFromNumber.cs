/*
 * Sender number parsed from configuration JSON, used when a recipient matches countryCodesTo, or
 * as the fallback when isDefault.
 */
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class SMSFromNumber
    {
        public string number { get; set; }
        public bool isDefault { get; set; }
        public List<CountryCode> countryCodesTo { get; set; }
    }
}
