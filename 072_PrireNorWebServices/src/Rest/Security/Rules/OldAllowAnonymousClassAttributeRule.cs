/*
 * Allows the request when the target class carries AllowAnonymousAttribute and the method carries
 * neither AllowUserAuthenticatedAttribute nor AllowOAuth2Attribute, so an authorization attribute
 * on the method overrides anonymity on the class.
 */
using System;
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule to check if exists AllowAnonymousAttribute in the class and if the method doesn't has an authorization attribute
    /// </summary>
    public class OldAllowAnonymousClassAttributeRule: IOldAuthorizationRule
    {
        /// <summary>
        /// If exists the Anonymous Class and not the Authorization Attribute for method then do not authenticate
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// A boolean. This value indicates whether actionRule allow or not access to resource.
        /// </returns>        
        public bool Eval(IOldAttributeRestActionRule enviromentRule)
        {
            //When the Class has the AllowAnonymous attribute and the method does not have, it is necessary
            //to verify if exits an authorization attribute.
            if ((enviromentRule.MethodWhitoutAttribute && enviromentRule.HasAllowAnonymousClassAttribute))
            {
                // For example, an anonymous class whose method has AllowOAuth2Attribute makes
                // MethodWhitoutAttribute false, so this rule fails and the later rules decide.
                return true;
            }

            return false;
        }
    }
}
