/*
 * Names the supported SMS backend, the MFA channels and the email backends.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public enum SMSTypes { Twilio }

    public enum MFATypes { EMAIL, SMS }

    public enum EmailTypes { SMTPServer, SendGrid }
}
