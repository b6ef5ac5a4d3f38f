/*
 * Stores one user authentication field. It loads the user's authentication info and credential,
 * updates the part picked by the end of the value's Xpath, and then persists the info. A non-empty
 * password value is AES-decrypted before it is set. The lockedAccount and expiredAccount values
 * are converted to bool, and each also writes an authentication-log entry with the request's
 * source IP.
 */
using System;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Model.Data;
using Prirenor.MD.Services.Forms;
using PrireNor.Web.Interfaces.Rest.Licenses;
using Prirenor.Interfaces.AuthLog;
using PrireNor.PAL;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// UserAuthDataStorer Class
    /// </summary>
    internal class UserAuthDataStorer : AbstractDataStorer
    {

        public override void SaveData(IXPathable xpathable, IValueTO valueTO)
        {
            var valueProperty = (UserAuthTO)valueTO;
            // The entity id is converted to Int32 and used as the user id for both the info and
            // the credential lookups.
            var idUser = Convert.ToInt32(((IScopeable)xpathable).getBaseEntity(true).getId());
            var authenticationInfo = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadAuthenticationInfo(idUser);
            var userCredential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredentialNoValidateUserIsDisable(idUser);

            // Matching uses EndsWith, so any Xpath ending in one of these names selects its
            // branch. An Xpath matching none of them still persists the info unchanged.
            if (valueProperty.Xpath.EndsWith("password"))
            {
                // A null or empty password value leaves the stored password untouched.
                if (!string.IsNullOrEmpty(valueProperty.Value?.ToString()))
                {
                    var decryptedPassword = ServiceLocator.GlobalLazyComponentForLegacyCode<IPgpEncryptDecrypt>.Service.DecryptAes(valueProperty.Value.ToString());
                    authenticationInfo.Password = decryptedPassword;
                }
            }
            else if (valueProperty.Xpath.EndsWith("lockedAccount"))
            {
                authenticationInfo.Locked = Convert.ToBoolean(valueProperty.Value);
                // The IP is read from HttpContext.Current, so this branch needs an active HTTP
                // request.
                string IpSource = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetHostIpFromRequest(HttpContext.Current.Request);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.AddToAuthenticationLog(idUser, userCredential.Domain, userCredential.UserName, IpSource, AuthenticationLogEventType.OnLockAccount, AuthenticationLogEventSubType.None, false);
            }
            else if (valueProperty.Xpath.EndsWith("expiredAccount"))
            {
                authenticationInfo.Expired = Convert.ToBoolean(valueProperty.Value);
                string IpSource = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetHostIpFromRequest(HttpContext.Current.Request);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.AddToAuthenticationLog(idUser, userCredential.Domain, userCredential.UserName, IpSource, AuthenticationLogEventType.OnExpireAccount, AuthenticationLogEventSubType.ExpiredAccount, false);
            }

            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.PersistAuthenticationInfo(authenticationInfo);

        }
    }
}
