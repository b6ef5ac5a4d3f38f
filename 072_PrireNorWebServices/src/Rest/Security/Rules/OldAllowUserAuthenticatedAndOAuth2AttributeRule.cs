/*
 * Allows hybrid access when the method carries both AllowUserAuthenticatedAttribute and
 * AllowOAuth2Attribute, or when the method has neither and the class carries both. A named
 * principal must also be present and the XSRF check must pass.
 */
using PrireNor.OAuth2.Errors;
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule to check if exists AllowUserAuthenticatedAttribute in the method or class and principal exists in the request
    /// and hybrid authentication (cookie and OAuth 2 token) is being used.
    /// </summary>
    public class OldAllowUserAuthenticatedAndOAuth2AttributeRule: IOldAuthorizationRule
    {
        /// <summary>
        /// OAuth2 Errors
        /// </summary>
        private readonly IOAuth2ErrorResponse _errors;

        /// <summary>
        /// OAuth2 verificator tool
        /// </summary>
        private readonly IOldRuleTool _ruleTool;

        public OldAllowUserAuthenticatedAndOAuth2AttributeRule(IOAuth2ErrorResponse errors, IOldRuleTool ruleTool)
        {
            _errors = errors;
            _ruleTool = ruleTool;
        }
        
        /// <summary>
        /// If exists the AllowUserAuthenticatedAttribute and the AllowOAuth2Attribute and principal exists in the request
        /// then allow access.
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// A boolean. This value indicates whether actionRule allow or not access to resource.
        /// </returns>
        public bool Eval(IOldAttributeRestActionRule enviromentRule)
        {
            // The checks run left to right and stop at the first failure, so the XSRF check runs
            // only after the attributes and the principal are found. Unlike the plain
            // authenticated rule, this rule does not look at the validation method, so a cookie
            // sign-in and a token sign-in both pass.
            return _ruleTool.HasUserAuthenticatedAndOAuth2Attribute(enviromentRule) && _ruleTool.HasPrincipalInRequest() && XSRFOldManager.VerifyIfXSRFSecurityBy(_ruleTool);
        }
    }
}
