/*
 * Declares sending one SMS body between two numbers and returning a SendMessageResponse.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS
{
    public interface IMFASMSVerify
    {
        SendMessageResponse SendSMS(string fromNumber, string toNumber, string body);
    }
}
