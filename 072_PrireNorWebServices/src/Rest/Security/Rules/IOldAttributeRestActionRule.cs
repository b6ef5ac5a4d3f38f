using PrireNor.OAuth2.Model;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Interface for controller / method atributes
    /// </summary>
    public interface IOldAttributeRestActionRule
    {
        /// <summary>
        /// has AllowAnonymous Class Attribute
        /// </summary>
        bool HasAllowAnonymousClassAttribute { get; }

        /// <summary>
        /// Has AllowAnonymous Method Attribute
        /// </summary>
        bool HasAllowAnonymousMethodAttribute { get; }

        /// <summary>
        /// Has AllowUserAuthenticated Class Attribute
        /// </summary>
        bool HasAllowUserAuthenticatedClassAttribute { get; }

        /// <summary>
        /// Has UserAuthenticated Method Attribute
        /// </summary>
        bool HasUserAuthenticatedMethodAttribute { get; }

        /// <summary>
        /// Has AllowOAuth2Auth Class Attribute
        /// </summary>
        bool HasAllowOAuth2ClassAttribute { get; }

        /// <summary>
        /// Has AllowOAuth2Auth Method Attribute
        /// </summary>
        bool HasAllowOAuth2MethodAttribute { get; }

        /// <summary>
        /// Has OAuth2Scope Class Attribute
        /// </summary>
        bool HasOAuth2ScopeClassAttribute { get; }

        /// <summary>
        /// Has OAuth2Scope Method Attribute
        /// </summary>
        bool HasOAuth2ScopeMethodAttribute { get; }

        /// <summary>
        /// has method without attributes validation
        /// </summary>
        bool MethodWhitoutAttribute { get; }


        /// <summary>
        /// has class without attributes validation
        /// </summary>
        bool ClassWhitoutAttribute { get; }


        /// <summary>
        /// Get Class OAuth2Scopes atribute list
        /// </summary>
        List<OAuth2Scope> GetClassOAuth2Scopes { get; }

        /// <summary>
        /// Get METHOD OAuth2Scopes atribute list
        /// </summary>
        List<OAuth2Scope> GetMethodOAuth2Scopes { get; }
    }
}
