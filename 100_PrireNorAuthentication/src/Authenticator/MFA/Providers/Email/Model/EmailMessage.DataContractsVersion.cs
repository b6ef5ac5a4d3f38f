/*
 * Carries the sender, recipient, subject and body of one email, plus a flag marking the body as
 * HTML.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model
{
    public class EmailMessage
    {
        public EmailAddress From;

        public EmailAddress To;

        public string Subject;

        public string Body;

        public bool IsBodyHtml;
    }
}
