using System;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.CustomAttributes
{
    /// <summary>
    /// The OAuth2 Scope attribute used for the to mark the scope of the methods. It is
    /// used by the OAuth2 handler to determine if the OAuth2 protocol is required and what
    /// authentication scope it needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public sealed class OAuth2ScopeAttribute : Attribute
    {
        /// <summary>
        /// The scope that the OAuth2 handler requires for the marked class or method. Several of
        /// these attributes may be placed on one target.
        /// </summary>
        public readonly OAuth2Scope Scope;

        public OAuth2ScopeAttribute(OAuth2Scope scope)
        {
            Scope = scope;
        }
    }
}
