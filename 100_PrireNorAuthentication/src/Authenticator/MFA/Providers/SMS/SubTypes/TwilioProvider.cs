/*
 * Sends SMS messages through the Twilio REST library. The account SID and auth token are read from
 * the environment parameters when the instance is built. SendSMS initializes the client with them,
 * creates the message and reports the outcome as a SendMessageResponse, converting any exception
 * into a failed response instead of rethrowing.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Configuration;
using Prirenor.Injection.Attributes;
using System;
using Twilio;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS.SubTypes
{
    /// <summary>
    /// Provider Twilio
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class TwilioProvider : IMFASMSVerify
    {
        /// <summary>
        /// Twilio credentials
        /// </summary>
        private string accountSid;
        /// <summary>
        /// Twilio credentials
        /// </summary>
        private string authToken;

        /// <summary>
        /// Kept after construction, though only the two credentials read from it are used.
        /// </summary>
        private Prirenor.Metadata.Configuration.Environment.Environment environment;

        public TwilioProvider(IConfigurationManager configurationManager)
        {
            // Credentials are read once, so each instance keeps the values present when it was
            // built.
            environment = configurationManager.GetEnvironmentParams();
            accountSid = environment.Params.SmsTwilioAccountSid;
            authToken = environment.Params.SmsTwilioAuthToken;
        }

        /// <summary>
        /// Send SMS
        /// </summary>
        /// <param name="fromNumber"></param>
        /// <param name="toNumber"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public SendMessageResponse SendSMS(string fromNumber, string toNumber, string body)
        {
            SendMessageResponse response = new SendMessageResponse();
            try
            {
                // Initializes the library's static client with this instance's credentials before
                // every send.
                TwilioClient.Init(accountSid, authToken);
                var messageBody = body;
                var from = new PhoneNumber(fromNumber);
                // The created message resource is not inspected, so Success only means this call
                // did not throw.
                MessageResource.Create(
                    new PhoneNumber(toNumber), body: messageBody,
                    @from: @from);
                response.Success = true;
            }
            catch (Exception ex)
            {
                response.Success = false;
                // The message is prefixed so callers can tell the failure came from this gateway.
                response.Message = "Twilio provider: " + ex.Message;
            }
            return response;
        }
    }
}
