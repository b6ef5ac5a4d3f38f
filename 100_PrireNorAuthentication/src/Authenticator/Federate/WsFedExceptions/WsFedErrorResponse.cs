/*
 * Factory of AuthErrorResponse objects, one member per WS-Federation failure. Every member builds
 * a fresh object from one WsFedCodeErrors value. Name is its numeric value as text, Status is the
 * same number, and State is "Wsfed:" plus the enum member name, for example "Wsfed:TokenNull".
 * Only the HTTP status, the description and ParamError vary per case. The two getter properties
 * also build a new object on every read, so changing one result never affects a later one.
 */
using System.Net;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedErrorResponse
    {
        public AuthErrorResponse GenericError(string message)
        {
            // A null or empty message falls back to the default description, and ParamError is
            // left unset.
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.GenericError).ToString(),
                ErrorDescription = string.IsNullOrEmpty(message) ? "WsFed authentication failed." : message,
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.GenericError}",
                Status = (int)WsFedCodeErrors.GenericError
            };
        }

        public AuthErrorResponse MetadataLocationNotFoundError(string metadataLocation)
        {
            // The location is embedded in the text and also exposed alone as ParamError, which
            // lets a caller read the path without parsing the description.
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.MetadataLocationNotFoundError).ToString(),
                ErrorDescription = "The specified metadata directory or URL " + metadataLocation + " could not be located.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.MetadataLocationNotFoundError}",
                Status = (int)WsFedCodeErrors.MetadataLocationNotFoundError,
                ParamError = metadataLocation
            };
        }

        public AuthErrorResponse MessageNotFoundError()
        {
            // This and the next three failures (missing message, null wresult, null token, null
            // principal) answer HTTP 500 and set no ParamError.
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.MessageNotFound).ToString(),
                ErrorDescription = "Message object is null or not found wsignin1.0 constant.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.MessageNotFound}",
                Status = (int)WsFedCodeErrors.MessageNotFound
            };
        }

        public AuthErrorResponse WResultNullError()
        {
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.WResultNull).ToString(),
                ErrorDescription = "Parameter wresult is null.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.WResultNull}",
                Status = (int)WsFedCodeErrors.WResultNull
            };
        }

        public AuthErrorResponse TokenNullError()
        {
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.TokenNull).ToString(),
                ErrorDescription = "SAML token is null.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.TokenNull}",
                Status = (int)WsFedCodeErrors.TokenNull
            };
        }

        public AuthErrorResponse PrincipalNullError()
        {
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.PrincipalNull).ToString(),
                ErrorDescription = "Object Principal is null.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.PrincipalNull}",
                Status = (int)WsFedCodeErrors.PrincipalNull
            };
        }

        public AuthErrorResponse UserNotEnabledError(string domain, string username)
        {
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.UserNotEnabledError).ToString(),
                ErrorDescription = string.Format("The user {0} is not enabled in Prirenor", string.IsNullOrEmpty(domain) ? username : domain + "\\" + username),
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Wsfed:{WsFedCodeErrors.UserNotEnabledError}",
                Status = (int)WsFedCodeErrors.UserNotEnabledError,
                ParamError = string.IsNullOrEmpty(domain) ? username : domain + "\\" + username
            };
        }

        public AuthErrorResponse AssertionNameIDNotFoundError
        {
            get
            {
                // Although this is a property, it builds a new object on each get. It answers HTTP
                // 400 and sets no ParamError.
                return new AuthErrorResponse
                {
                    Name = ((int)WsFedCodeErrors.AssertionNameIdNotFound).ToString(),
                    ErrorDescription = "The Subject element of the Assertion does not contain a NameID element",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Wsfed:{WsFedCodeErrors.AssertionNameIdNotFound}",
                    Status = (int)WsFedCodeErrors.AssertionNameIdNotFound
                };
            }
        }

        public AuthErrorResponse UserNotFoundError(string domain, string username)
        {
            // Formats the account the same way as UserNotEnabledError but answers HTTP 400.
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.UserNotFoundError).ToString(),
                ErrorDescription = string.Format("The user {0} does not exist in Prirenor", string.IsNullOrEmpty(domain) ? username : domain + "\\" + username),
                HttpStatusCode = HttpStatusCode.BadRequest,
                State = $"Wsfed:{WsFedCodeErrors.UserNotFoundError}",
                Status = (int)WsFedCodeErrors.UserNotFoundError,
                ParamError = string.IsNullOrEmpty(domain) ? username : domain + "\\" + username
            };
        }

        public AuthErrorResponse WsFedConfigurationNotFoundError
        {
            get
            {
                // Also rebuilt on every read, and answers HTTP 400.
                return new AuthErrorResponse
                {
                    Name = ((int)WsFedCodeErrors.ConfigurationNotFound).ToString(),
                    ErrorDescription = "WsFed configuration not load correctly",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Wsfed:{WsFedCodeErrors.ConfigurationNotFound}",
                    Status = (int)WsFedCodeErrors.ConfigurationNotFound
                };
            }
        }

        public AuthErrorResponse WsFedRequiredParametersMissingError(string parameter)
        {
            // The parameter name is appended directly after "Parameter:" with no space, and it is
            // not copied to ParamError.
            return new AuthErrorResponse
            {
                Name = ((int)WsFedCodeErrors.RequiredParametersMissing).ToString(),
                ErrorDescription = "Some parameters required are missing or message format is incorrect. Parameter:" + parameter,
                HttpStatusCode = HttpStatusCode.BadRequest,
                State = $"Wsfed:{WsFedCodeErrors.RequiredParametersMissing}",
                Status = (int)WsFedCodeErrors.RequiredParametersMissing
            };
        }
    }
}
