/*
 * Declares an SMS backend that holds its code validity time, attempt limits and sender numbers.
 * Instance prepares the client, and SendAsync sends one text from a given number.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrireNor.Authentication.Authenticator.MFA.Providers
{
    public interface ISMSProvider
    {
        int codeValidityTimeInMinutes { get; set; }
        int attempts { get; set; }
        int timeAfterMaxAttempts { get; set; }
        List<SMSFromNumber> fromNumbers { get; set; }

        void Instance();
        Task SendAsync(string from, string to, string body);
    }
}
