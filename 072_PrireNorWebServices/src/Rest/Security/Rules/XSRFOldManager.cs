/*
 * Decides whether a request passes the XSRF requirement that the authenticated rules add.
 * VerifyIfXSRFSecurityBy starts from true. It reads the "hasXSRF" request item only when the flag
 * is not disabled, the request has no bearer token and the validation method is neither the API
 * nor the implicit OAuth2 token. Because isAllowXSRFSecurityFlagDisabled returns true
 * unconditionally, the first test fails and the method returns true without calling the rule tool.
 */
using PrireNor.Authentication.SessionValidationMethod;
using System;
using System.Linq;
using System.Security.Principal;
using System.Web;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    public static class XSRFOldManager
    {
        /// <summary>
        /// It will be disabled when the method VerifyIfXSRFSecurityBy is call and finish his execution.
        /// Therefore if it is a Rest service using Oauth2 or the flag with XSRF is disabled just return true.
        /// </summary>
        /// <param name="oauthVerificator"></param>
        /// <returns></returns>
        public static bool VerifyIfXSRFSecurityBy(IOldRuleTool oauthVerificator)
        {
            bool hasVerified = true;
            bool isFlagDisabled = isAllowXSRFSecurityFlagDisabled();
            // The && operator stops at the first false term, so the token and validation-method
            // checks are evaluated only when the flag is not disabled.
            if (!isFlagDisabled && !oauthVerificator.IsOAuth2Request() &&
               !IsOauthAuthenticationEnabled(oauthVerificator))
            {
                hasVerified = IsXSRFEnable(isFlagDisabled);
            }
            return hasVerified;
        }

        private static bool IsXSRFEnable(bool isFlagEnabled)
        {
            try
            {
                //It is true because we are in an Rest Context
                bool isRestContext = true;

                if (!isFlagEnabled)
                {
                    // When "hasXSRF" is missing, the unboxing cast throws, and the catch below
                    // turns that into false.
                    isRestContext = (bool)HttpContext.Current.Items["hasXSRF"];
                }
                return isRestContext;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool isAllowXSRFSecurityFlagDisabled()
        {
            // The flag must be deprecated since we won't support XSFR support from .Net Core. This matches the behavior in Java PrireNor Web.
            // Set it always to "feature flag enabled" so we can remove its dependency.
            return true;
        }

        private static bool IsOauthAuthenticationEnabled(IOldRuleTool oauthVerificator)
        {
            return oauthVerificator.ValidationMethodUsed().Equals(ValidationMethod.ApiOAuth2Token)
                 || oauthVerificator.ValidationMethodUsed().Equals(ValidationMethod.ImplicitOAuth2Token);
        }
    }
}
