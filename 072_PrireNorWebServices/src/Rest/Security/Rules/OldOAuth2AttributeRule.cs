/*
 * Grants OAuth2 token access. It applies when the method carries AllowOAuth2Attribute, or the
 * method has no authorization attribute and the class carries it. A named principal must be
 * present and the request must have been validated by an API OAuth2 token. The bearer token is
 * then checked against the target's required scopes through IOAuth2AuthorizationServer, with
 * method scopes taking precedence over class scopes. When the scope is insufficient, the rule
 * itself writes an invalid-scope JSON error to the current response and ends it.
 */
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.OAuth2.Errors;
using System;
using System.Collections.Generic;
using System.Web;
using PrireNor.Web.Services.Rest.Security;
using PrireNor.OAuth2;

namespace PrireNor.Web.Services.Rest.Security.Rules
{
    /// <summary>
    /// Rule to check if exists OAuth2Attribute in the method or class and exists principal in the request
    /// and it is proper OAuth2 user the authenticated user.
    /// </summary>
    public class OldOAuth2AttributeRule: IOldAuthorizationRule
    {
        /// <summary>
        /// OAuth2 Errors
        /// </summary>
        private readonly IOAuth2ErrorResponse _errors;

        /// <summary>
        /// OAuth2 Core facade
        /// </summary>
        private readonly IOAuth2AuthorizationServer _authorizationServer;

        /// <summary>
        /// OAuth2 verificator tool
        /// </summary>
        private readonly IOldRuleTool _ruleTool;

        public OldOAuth2AttributeRule(IOAuth2AuthorizationServer authorizationServer, IOAuth2ErrorResponse errors, IOldRuleTool ruleTool)
        {
            _errors = errors;
            _authorizationServer = authorizationServer;
            _ruleTool = ruleTool;
        }

        /// <summary>
        /// If there is the AllowOAuth2Attribute and principal exists in the request and
        /// OAuth2 Token authentication validation is being used then validate the token is valid.
        /// </summary>
        /// <param name="enviromentRule">
        /// IOldAttributeRestActionRule to be evaluated
        /// </param>
        /// <returns>
        /// A boolean. This value indicates whether actionRule allow or not access to resource.
        /// </returns>
        public bool Eval(IOldAttributeRestActionRule enviromentRule)
        {
            // Only ApiOAuth2Token passes here: a session validated by an implicit OAuth2 token
            // fails this rule, as does a cookie session.
            if (_ruleTool.HasOAuth2Attribute(enviromentRule) && _ruleTool.HasPrincipalInRequest() &&
                ValidationMethod.ApiOAuth2Token.Equals(_ruleTool.ValidationMethodUsed()))
            {
                List<PrireNor.OAuth2.Model.OAuth2Scope> scopes = GetScopes(enviromentRule);
                // The token comes from the Authorization header's Bearer parameter, and is an
                // empty string when there is no such header.
                if (_authorizationServer.HasAccessTokenSufficientScope(_ruleTool.CurrentOAuth2AccessToken(), scopes))
                {
                    return true;
                }

                // The error goes to HttpContext.Current's response, not to a context passed in by
                // the caller.
                SendInvalidScopeErrorrResponse(HttpContext.Current.Response);
            }

            return false;
        }

        /// <summary>
        /// Send Invalid Scope Error Rsponse
        /// </summary>
        /// <param name="response">Response</param>
        private void SendInvalidScopeErrorrResponse(HttpResponse response)
        {
            PrireNor.Defs.Authentication.AuthErrorResponse invalidScope = _errors.InvalidScope;

            response.ContentType = "application/json";
            // The WWW-Authenticate challenge names the Bearer scheme with a fixed realm.
            response.Headers.Add("WWW-Authenticate", "Bearer realm=\"prirenor\"");
            // The status code comes from the InvalidScope error definition rather than being fixed
            // here.
            response.StatusCode = (int)invalidScope.HttpStatusCode;
            response.Write(invalidScope.ToJson());
            // The body is flushed before End so that the error reaches the client, and End stops
            // any further processing of the request.
            response.Flush();
            response.End();
        }

        private List<PrireNor.OAuth2.Model.OAuth2Scope> GetScopes(IOldAttributeRestActionRule enviromentRule)
        {
            List<PrireNor.OAuth2.Model.OAuth2Scope> scopes = new List<PrireNor.OAuth2.Model.OAuth2Scope>();

            // Method scopes win outright and are not merged with class scopes. For example, class
            // scope A with method scope B gives B, and no scope attributes at all gives an empty
            // list.
            if (enviromentRule.HasOAuth2ScopeMethodAttribute)
            {
                // This hands over the snapshot's own list, not a copy.
                scopes = enviromentRule.GetMethodOAuth2Scopes;
            }
            else if (enviromentRule.HasOAuth2ScopeClassAttribute)
            {
                scopes = enviromentRule.GetClassOAuth2Scopes;
            }
            return scopes;
        }
    }
}
