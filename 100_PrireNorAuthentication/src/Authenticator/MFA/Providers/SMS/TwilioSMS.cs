/*
 * Sends SMS through Twilio's REST API. The global TwilioClient is initialized with the account SID
 * and auth token at most once per instance, before the first send.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using System.Collections.Generic;
using System.Threading.Tasks;
using Twilio;
using Twilio.Rest.Api.V2010.Account;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS
{
    public class TwilioSMS : ISMSProvider
    {
        public int codeValidityTimeInMinutes { get; set; }
        public List<SMSFromNumber> fromNumbers { get; set; }
        public int attempts { get; set; }
        public int timeAfterMaxAttempts { get; set; }

        private string accountSID { get; set; }
        private string authToken { get; set; }
        private string from { get; set; }
        private bool isInit { get; set; }

        public void Instance() {
            // isInit keeps TwilioClient.Init from running again on later sends from the same
            // instance.
            if (!isInit)
            {
                TwilioClient.Init(accountSID, authToken);
                isInit = true;
            }
        }

        public async Task SendAsync(string from, string to, string body)
        {
            // Instance is called on every send, so callers do not need to initialize the client
            // first.
            Instance();

            // The created message resource is awaited and then discarded, so a Twilio failure
            // reaches the caller only as an exception from this task.
            await MessageResource.CreateAsync(
                from: from,
                to: to,
                body: body
            );
        }
    }
}
