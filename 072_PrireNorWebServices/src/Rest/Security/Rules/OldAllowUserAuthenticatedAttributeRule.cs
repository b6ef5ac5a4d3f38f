/*
 * Allows access for an authenticated user who was not validated through an API OAuth2 token. The
 * target must qualify by its attributes, a named principal must be present, and the XSRF check
 * decides the final answer.
 */
using PrireNor.Authentication.SessionValidationMethod;
using System;
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule to check if exists AllowUserAuthenticatedAttribute in the method or class and 
    /// and principal exists in the request 
    /// </summary>
    public class OldAllowUserAuthenticatedAttributeRule: IOldAuthorizationRule
    {
        /// <summary>
        /// OAuth2 verificator tool
        /// </summary>
        private readonly IOldRuleTool _ruleTool;


        public OldAllowUserAuthenticatedAttributeRule(IOldRuleTool ruleTool)
        {
            _ruleTool = ruleTool;
        }

        /// <summary>
        /// If principal exists in the request and authentication cookie validation method is used then doesn't validate 
        /// OAuth2 Token.
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// A boolean. This value indicates whether actionRule allow or not access to resource.
        /// </returns>        
        public bool Eval(IOldAttributeRestActionRule enviromentRule)
        {
            // An endpoint qualifies when the method has AllowUserAuthenticatedAttribute, when
            // neither the method nor the class has any authorization attribute, or when the method
            // has none and the class has AllowUserAuthenticatedAttribute. The middle case means a
            // target with no authorization attributes at all still needs a signed-in user.
            if (enviromentRule.HasUserAuthenticatedMethodAttribute ||
                (enviromentRule.MethodWhitoutAttribute && enviromentRule.ClassWhitoutAttribute) ||
                (enviromentRule.MethodWhitoutAttribute && enviromentRule.HasAllowUserAuthenticatedClassAttribute))
            {
                // Equals is called on the constant, so a request with no recorded validation
                // method is simply unequal and passes this check.
                if (_ruleTool.HasPrincipalInRequest() &&
                !ValidationMethod.ApiOAuth2Token.Equals(_ruleTool.ValidationMethodUsed()))
                {
                    return XSRFOldManager.VerifyIfXSRFSecurityBy(_ruleTool);
                }
            }           
            return false;
        }
    
    }
}
