using PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email.SubTypes
{
    /// <summary>
    /// The SendGrid sender. EmailProvider always takes the SMTPServer sender, and no SendGrid
    /// account settings exist in the options, so this sender reports every message as not sent.
    /// </summary>
    public partial class SendGrid
    {
        public bool SendEmail(EmailMessage message)
        {
            return false;
        }
    }
}
