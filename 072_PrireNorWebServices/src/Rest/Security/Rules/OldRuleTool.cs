/*
 * Reads facts about the request from HttpContext.Current for the authorization rules: the recorded
 * validation method, whether the user has a named identity, and the bearer token. It also combines
 * attribute flags from an IOldAttributeRestActionRule snapshot. It keeps no state, so every call
 * reflects the current request.
 */
using PrireNor.Authentication.SessionValidationMethod;
using Prirenor.Injection.Attributes;
using System;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Web;
using PrireNor.Web.Services.Rest.Security;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// OAuth2 verificator tool
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    public class OldRuleTool : IOldRuleTool
    {
        /// <summary>
        /// Retrieve the validation method used for getting access to tbe business logic.
        /// </summary>
        /// <returns>
        /// Current validation method
        /// </returns> 
        public string ValidationMethodUsed()
        {
            // Returns null when no validation method was stored under ValidationMethod.Name, and a
            // value that is not a string makes the cast throw.
            return (string)HttpContext.Current.Items[ValidationMethod.Name];
        }

        /// <summary>
        /// Evaluates whether principal exists in the request
        /// </summary>
        /// <returns>
        /// Wether principal exists in the request or not
        /// </returns>
        public bool HasPrincipalInRequest()
        {
            // User is read without a null check. Only an identity with a non-empty Name counts as
            // a principal.
            IIdentity identity = HttpContext.Current.User.Identity;
            if ((identity != null) && !string.IsNullOrEmpty(identity.Name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether method or class has the AllowUserAuthenticatedAttribute and
        /// AllowOAuth2Attribute
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// Wether method or class has the AllowUserAuthenticatedAttribute and AllowOAuth2Attribute
        /// </returns>
        public bool HasUserAuthenticatedAndOAuth2Attribute(IOldAttributeRestActionRule enviromentRule)
        {
            bool hasAttribute = false;
            // Method-level attributes win. For example, if the class has both attributes and the
            // method has only AllowOAuth2Attribute, the first clause fails for lack of the user
            // attribute and the second fails because the method is not bare, so the result is
            // false.
            if ((enviromentRule.HasAllowOAuth2MethodAttribute && enviromentRule.HasUserAuthenticatedMethodAttribute) ||
                (enviromentRule.MethodWhitoutAttribute && enviromentRule.HasAllowOAuth2ClassAttribute 
                && enviromentRule.HasAllowUserAuthenticatedClassAttribute))
            {
                hasAttribute = true;
            }
            return hasAttribute;
        }
        
        /// <summary>
        /// Evaluates whether method or class has the AllowOAuth2Attribute
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// Wether method or class has the AllowOAuth2Attribute
        /// </returns>
        public bool HasOAuth2Attribute(IOldAttributeRestActionRule enviromentRule)
        {
            bool hasAttribute = false;
            // For example, a bare method on a class with AllowOAuth2Attribute gives true. A method
            // carrying only AllowUserAuthenticatedAttribute on that same class gives false.
            if (enviromentRule.HasAllowOAuth2MethodAttribute || 
                (enviromentRule.MethodWhitoutAttribute && enviromentRule.HasAllowOAuth2ClassAttribute))
            {
                hasAttribute = true;
            }
            return hasAttribute;
        }

        /// <summary>
        /// Retrieve the Oauth2 access token. Mainly it is being used when a OAuth2 token authenticated user is being used.
        /// </summary>
        /// <returns>
        /// Current access token
        /// </returns>        
        public string CurrentOAuth2AccessToken()
        {
            string accessToken = string.Empty;
            string authHeader = HttpContext.Current.Request.Headers["Authorization"];
            // A missing header returns an empty string, never null.
            if (authHeader != null)
            {
                // AuthenticationHeaderValue.Parse throws FormatException on a malformed header,
                // and this method does not catch it.
                AuthenticationHeaderValue headerValue = AuthenticationHeaderValue.Parse(authHeader);
                // The scheme comparison ignores case, so "bearer xyz" yields "xyz", while "Basic
                // xyz" or a Bearer header with no parameter yields an empty string.
                if (headerValue.Scheme.Equals("Bearer", StringComparison.OrdinalIgnoreCase) && headerValue.Parameter != null)
                {
                    accessToken = headerValue.Parameter;
                }
            }

            return accessToken;
        }

        /// <summary>
        /// Evaluates whether the acces token is a OAuth2 acces token
        /// </summary>
        /// <returns>
        /// Wether the acces token is a OAuth2 acces token
        /// </returns>
        public bool IsOAuth2Request()
        {
            bool isValid = false;
            // Any non-empty bearer parameter counts as OAuth2, because the token is not validated
            // here.
            if (!string.IsNullOrEmpty(CurrentOAuth2AccessToken()))
            {
                isValid = true;
            }
            return isValid;
        }
    }
}
