/*
 * Carries the recipient, subject and body that an IMFAEmailVerify sender delivers.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model
{
    public class EmailMessage 
    {
        public string Email_To { get; set; }        

        public string Email_Message { get; set; }

        public string Email_Subject { get; set; }     
    }
}
