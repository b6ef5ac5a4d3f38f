/*
 * Checks a WCF caller's user name and password against the user name and encrypted password stored
 * in the settings, returning to accept the call and throwing SecurityTokenException to reject it.
 */
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using PrireNor.Commons;
using Prirenor.Settings;

namespace PrireNor.UI.WFBiz.WCF
{
    public class CustomValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            string userKey;
            string passKey;
            
            //validate username
            userKey = CSettingsFactory.Settings["WsSecurityUserName"];

            //validate password
            passKey = CSettingsFactory.Settings["WsSecurityPassword"];
            // A null or empty stored password is not decrypted and becomes an empty string.
            passKey = (!string.IsNullOrEmpty(passKey)) ? Encryption.DecryptString(passKey) : string.Empty;

            if (userName == userKey && password == passKey)
            {
                return;
            }

            throw new SecurityTokenException("Unknown Username or Password");
        }
    }
}
