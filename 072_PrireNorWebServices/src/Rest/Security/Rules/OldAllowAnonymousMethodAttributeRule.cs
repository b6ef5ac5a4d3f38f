/*
 * Allows the request whenever the method itself carries AllowAnonymousAttribute, regardless of the
 * class attributes or of any principal. The filter evaluates this rule first.
 */
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule to check if exists AllowAnonymousAttribute in the method
    /// </summary>
    public class OldAllowAnonymousMethodAttributeRule: IOldAuthorizationRule
    {

        /// <summary>
        /// If exists the Anonymous Method then do not authenticate
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// A boolean. This value indicates whether actionRule allow or not access to resource.
        /// </returns>
        public bool Eval(IOldAttributeRestActionRule enviromentRule)
        {
            if (enviromentRule.HasAllowAnonymousMethodAttribute)
            {
                return true;
            }

            // When the context has no method, as with ASHX handlers, the flag is false and this
            // rule never allows the request.
            return false;
        }
    }
}
