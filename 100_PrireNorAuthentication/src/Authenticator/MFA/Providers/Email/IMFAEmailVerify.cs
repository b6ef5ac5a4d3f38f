/*
 * Declares sending one EmailMessage, with a bool reporting the outcome.
 */
using PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email
{
    public interface IMFAEmailVerify
    {
        bool SendEmail(EmailMessage message);
    }
}
