/*
 * Turns a failed authorization on a REST action into an error response set on the current HTTP
 * context. SendResponseError picks one outcome in a fixed order. First comes a user-not-found
 * marker in HttpContext.Items, then the OAuth2 rules answered by IOldRuleTool, and last a generic
 * 401. Each outcome stores its JSON body in Items under AuthenticationGenericCode and sets the
 * content type and status code. The OAuth2 outcomes take their body and status from
 * IOAuth2ErrorResponse and also add a Bearer challenge header.
 */
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Errors;
using PrireNor.Web.Services.Rest.Security.Errors;
using PrireNor.Web.Services.Rest.Security.Rules;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.Security.Errors
{
    /// <summary>
    /// Default singleton holding only the rule tool and the error catalog; everything about the
    /// request is read from HttpContext.Current.
    /// </summary>
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class OldResponseError : IOldResponseError
    {
        private readonly IOldRuleTool _ruleTool;
        private readonly IOAuth2ErrorResponse _errors;

        public OldResponseError(IOldRuleTool ruleTool, IOAuth2ErrorResponse errors)
        {
            _ruleTool = ruleTool;
            _errors = errors;
        }

        /// <summary>
        /// The order of checks matters. User-not-found wins first. The authenticated-plus-OAuth2
        /// rule must come before the plain OAuth2-attribute rule, because both end in the same two
        /// responses but choose between them differently. Example: an authenticated user on an
        /// OAuth2 action sending an OAuth2 request gets the invalid-token response; sending any
        /// other request gets invalid client.
        /// </summary>
        public void SendResponseError(System.Web.HttpContext httpContext, IOldAttributeRestActionRule enviromentRule)
        {
            // Any non-null entry under AuthenticationUserNotFoundCode in the current context's
            // Items overrides every other rule.
            if (HasUserNotFoundError(System.Web.HttpContext.Current))
            {
                SendUserNotFoundErrorResponse(System.Web.HttpContext.Current);
                return;
            }

            //está autenticado pero tiene un atributo de oauth2
            if (_ruleTool.HasUserAuthenticatedAndOAuth2Attribute(enviromentRule))
            {
                if (_ruleTool.IsOAuth2Request())
                {
                    //no viene con token
                    SendOAuth2InvalidTokenErrorrResponse(System.Web.HttpContext.Current);
                    return;
                }

                //al que envió es un regenerador de tokens
                SendOAuth2InvalidClientErrorrResponse(System.Web.HttpContext.Current);
                return;
            }


            //por atributo recohnoce que es OAuth2
            if (_ruleTool.HasOAuth2Attribute(enviromentRule))
            {

                //no tiene principal en la petición
                //y es un oauth2 request
                if (!_ruleTool.HasPrincipalInRequest()
                    && _ruleTool.IsOAuth2Request())
                {
                    // Invalid token is chosen only when there is no principal and the request is
                    // an OAuth2 request; every other request under this attribute gets invalid
                    // client.
                    SendOAuth2InvalidTokenErrorrResponse(System.Web.HttpContext.Current);
                    return;
                }

                //generación de tokens
                SendOAuth2InvalidClientErrorrResponse(System.Web.HttpContext.Current);
                return;
            }


            //despacha como si fuera un 401 de login
            SendUserAuthenticatedErrorrResponse(System.Web.HttpContext.Current);
        }

        /// <summary>
        /// Every Send method adds under the same AuthenticationGenericCode key, and Items.Add
        /// throws on a duplicate key. Only one Send may run per request, which the early returns in
        /// SendResponseError ensure.
        /// </summary>
        private void SendUserAuthenticatedErrorrResponse(System.Web.HttpContext httpContext)
        {
            // De acuerdo a lo solicitado los mensajes de error serán devueltos en/como
            // un objeto de contexto HTTP para ser capturados por el módulo de error:
            httpContext.Items.Add(AuthenticationErrors.AuthenticationGenericCode, GetUserAuthenticatedErrorResponse());
            httpContext.Response.ContentType = "application/json";
            httpContext.Response.StatusCode = 401; //Unauthorized
        }

        /// <summary>
        /// Builds the JSON by hand and inserts the constants without escaping. The result has the
        /// shape {"status":"error","code":C,"type":T,"message":M} with each value quoted, so the
        /// constants must already be valid JSON string text.
        /// </summary>
        private string GetUserAuthenticatedErrorResponse()
        {
            System.Text.StringBuilder sbError = new System.Text.StringBuilder();

            sbError.Append("{");
            sbError.Append("\"status\":\"error\",");
            sbError.Append("\"code\":\"");
            sbError.Append(AuthenticationErrors.AuthenticationGenericCode);
            sbError.Append("\",");
            sbError.Append("\"type\":\"");
            sbError.Append(AuthenticationErrors.AuthenticationGenericType);
            sbError.Append("\",");
            sbError.Append("\"message\":\"");
            sbError.Append(AuthenticationErrors.AuthenticationGenericMessage);
            sbError.Append("\"");
            sbError.Append("}");

            return sbError.ToString();
        }

        private void SendUserNotFoundErrorResponse(System.Web.HttpContext httpContext)
        {
            // De acuerdo a lo solicitado los mensajes de error serán devueltos en/como
            // un objeto de contexto HTTP para ser capturados por el módulo de error:
            httpContext.Items.Add(AuthenticationErrors.AuthenticationGenericCode, GetUserNotFoundErrorResponse(httpContext));
            httpContext.Response.ContentType = "application/json";
            httpContext.Response.StatusCode = 401; //Unauthorized
        }

        /// <summary>
        /// True whenever any non-null value sits under AuthenticationUserNotFoundCode in the
        /// current context's Items.
        /// </summary>
        private bool HasUserNotFoundError(System.Web.HttpContext httpContext)
        {
            bool result = false;
            if (System.Web.HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] != null)
                result = true;
            return result;
        }

        /// <summary>
        /// The code field holds the not-found code even though the body is stored under the generic
        /// key. The message is the stored user name, a space, and the not-found message.
        /// </summary>
        private string GetUserNotFoundErrorResponse(System.Web.HttpContext httpContext)
        {
            System.Text.StringBuilder sbError = new System.Text.StringBuilder();

            sbError.Append("{");
            sbError.Append("\"status\":\"error\",");
            sbError.Append("\"code\":\"");
            sbError.Append(AuthenticationErrors.AuthenticationUserNotFoundCode);
            sbError.Append("\",");
            sbError.Append("\"type\":\"");
            sbError.Append(AuthenticationErrors.AuthenticationUserNotFoundType);
            sbError.Append("\",");
            sbError.Append("\"message\":\"");
            sbError.Append(GetDomainAndUsername(httpContext));
            sbError.Append(" ");
            sbError.Append(AuthenticationErrors.AuthenticationUserNotFoundMessage);
            sbError.Append("\"");
            sbError.Append("}");

            return sbError.ToString();
        }

        private string GetDomainAndUsername(System.Web.HttpContext httpContext)
        {
            // The marker entry must hold the user name as a string; any other type makes this cast
            // throw InvalidCastException.
            string result = (string)System.Web.HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode];
            //para que no falle con el valor null
            if(result == null)
                result = string.Empty;
            return result.Replace(@"\", @"\\");
        }

        private void SendOAuth2InvalidClientErrorrResponse(System.Web.HttpContext httpContext)
        {
            // Both the body and the status come from the injected InvalidClient response, so the
            // status code is whatever that response defines.
            AuthErrorResponse response = _errors.InvalidClient;
            httpContext.Items.Add(AuthenticationErrors.AuthenticationGenericCode, response.ToJson().ToString());
            httpContext.Response.ContentType = "application/json";
            // The Bearer challenge with realm "prirenor" is added next to the body.
            httpContext.Response.Headers.Add("WWW-Authenticate", "Bearer realm=\"prirenor\"");
            httpContext.Response.StatusCode = (int)response.HttpStatusCode;
        }

        private void SendOAuth2InvalidTokenErrorrResponse(System.Web.HttpContext httpContext)
        {
            // Same steps as the invalid-client response, but the body, status and challenge go
            // with the InvalidToken entry.
            AuthErrorResponse response = _errors.InvalidToken;
            httpContext.Items.Add(AuthenticationErrors.AuthenticationGenericCode, response.ToJson().ToString());
            httpContext.Response.ContentType = "application/json";
            httpContext.Response.Headers.Add("WWW-Authenticate", "Bearer realm=\"prirenor\"");
            httpContext.Response.StatusCode = (int)response.HttpStatusCode;
        }
    }
}
