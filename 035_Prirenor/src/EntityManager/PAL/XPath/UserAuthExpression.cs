/*
 * Answers one account question about a user from the authentication service: password,
 * expiredAccount, lockedAccount or sendMail. The user id comes from "<context>.id" in the scope,
 * or is 0 when there is no context. An id of 0 is treated as a new user whose expiry follows the
 * ForcePasswordChange option.
 */
using Prirenor.Injection;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using System;
using PrireNor.PAL.XPath.Parser;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.PAL.XPath
{
    public class UserAuthExpression : AbstractXPathExpression
    {
        private IScopeable _scope;
        private string _xpathContext;
        private string _type;

        public UserAuthExpression(object scope, string xpathContext, string type)
        {
            _scope = scope as IScopeable;
            _xpathContext = xpathContext;
            _type = type;
        }

        public override object eval()
        {
            object result = null;

            var idUser = 0;
            if (!string.IsNullOrEmpty(_xpathContext))
            {
                idUser = Convert.ToInt32(_scope.getXPath(_xpathContext + ".id"));
            }

            CAuthenticationInfo authInfo = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadAuthenticationInfo(idUser);
            bool isForceChange = false;

            // if user is new => idUser = 0
            PrirenorOptions authOptions = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetAuthenticationOptions<PrirenorOptions>();
           
            // For a new user, the expired flag comes from the options and is false when no options
            // are returned. That flag is also written back onto the loaded info. For an existing
            // user, it is the stored Expired value.
            if(idUser == 0)
            {
                if(authOptions != null)
                {
                    isForceChange = authOptions.ForcePasswordChange;
                }
                authInfo.Expired = isForceChange;
            }
            else
            {
                isForceChange = authInfo.Expired;
            }

            // password always yields an empty string, and sendMail is true only for a new user.
            // Any other type returns null.
            switch (_type)
            {
                case "password":
                    result = "";
                    break;

                case "expiredAccount":
                    result = isForceChange;
                    break;

                case "lockedAccount":
                    result = authInfo.Locked;
                    break;

                case "sendMail":
                    result = idUser == 0;
                    break;
            }

            return result;
        }
    }
}
