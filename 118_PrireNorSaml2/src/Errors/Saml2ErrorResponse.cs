using System.Net;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Schema.Protocol;

namespace PrireNor.Saml2.Errors
{
    /// <summary>
    /// Builds the SAML2 error responses. Name is the numeric code as text, State is "Saml2:"
    /// followed by the code's name, Status is the code. Each read builds a new response.
    /// </summary>
    public class Saml2ErrorResponse : ISaml2ErrorResponse
    {
        /// <summary>
        /// This is the only member that takes free text. A null or empty message falls back to the
        /// default sentence; the code is Generic (6000) and the status 500.
        /// </summary>
        public AuthErrorResponse GenericError(string message)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.Generic).ToString(),
                ErrorDescription = string.IsNullOrEmpty(message) ? "SAML2 authentication failed." : message,
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.Generic}",
                Status = (int)Saml2CodeErrors.Generic
            };
        }

        /// <summary>
        /// Code 6001 with status 500. The text says the stored session was missing when the logout
        /// request for the identity provider was to be built.
        /// </summary>
        public AuthErrorResponse CanNotLogoutError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.CanNotLogout).ToString(),
                    ErrorDescription = "The SAML2 session could not be found, so the logout request for the identity provider could not be built.",
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    State = $"Saml2:{Saml2CodeErrors.CanNotLogout}",
                    Status = (int)Saml2CodeErrors.CanNotLogout
                };
            }
        }

        /// <summary>
        /// Code 6002 with status 400, for a request carrying no assertion or SAML2 token. No
        /// ParamError is set, since there is no value to report.
        /// </summary>
        public AuthErrorResponse AssertionNotFoundInRequestError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.AssertionNotFoundInRequest).ToString(),
                    ErrorDescription = "The request does not have an Assertion or SAML2 token.",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Saml2:{Saml2CodeErrors.AssertionNotFoundInRequest}",
                    Status = (int)Saml2CodeErrors.AssertionNotFoundInRequest
                };
            }
        }

        /// <summary>
        /// Code 6003 with status 400, for an assertion whose Subject lacks a NameID. It has no
        /// inputs and builds a fresh object on every read.
        /// </summary>
        public AuthErrorResponse AssertionNameIDNotFoundError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.AssertionNameIDNotFound).ToString(),
                    ErrorDescription = "The Subject element of the Assertion does not contain a NameID element.",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Saml2:{Saml2CodeErrors.AssertionNameIDNotFound}",
                    Status = (int)Saml2CodeErrors.AssertionNameIDNotFound
                };
            }
        }

        public AuthErrorResponse UserNotBelongToMultipleAuthenticatorDomainError(string activeDomain, string domain, string username)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.UserNotBelongToMultipleAuthenticatorDomain).ToString(),
                ErrorDescription = string.Format("The user {0} does not belong to the authentication domain {1}.", domain + "\\" + username, activeDomain),
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.UserNotBelongToMultipleAuthenticatorDomain}",
                Status = (int)Saml2CodeErrors.UserNotBelongToMultipleAuthenticatorDomain,
                ParamError = domain + "\\" + username
            };
        }

        public AuthErrorResponse UserNotEnabledError(string domain, string username)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.UserNotEnabled).ToString(),
                ErrorDescription = string.Format("The user {0} is not enabled in Prirenor.", DomainAndUsername(domain, username)),
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.UserNotEnabled}",
                Status = (int)Saml2CodeErrors.UserNotEnabled,
                ParamError = DomainAndUsername(domain, username)
            };
        }

        /// <summary>
        /// Code 6006 with status 500. The timeout is written into both the text and ParamError, so
        /// 0 gives "...; it is 0." and ParamError "0".
        /// </summary>
        public AuthErrorResponse InvalidSessionTimeError(int sessionTimeoutInMinutes)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.InvalidSessionTime).ToString(),
                ErrorDescription = "The SAML2 session timeout must be at least one minute; it is " + sessionTimeoutInMinutes + ".",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.InvalidSessionTime}",
                Status = (int)Saml2CodeErrors.InvalidSessionTime,
                ParamError = sessionTimeoutInMinutes.ToString()
            };
        }

        /// <summary>
        /// Code 6007 with status 401, for a user name not found among the application's users. It
        /// uses the same DomainAndUsername formatting as UserNotEnabledError.
        /// </summary>
        public AuthErrorResponse UserNotFoundError(string domain, string username)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.UserNotFound).ToString(),
                ErrorDescription = string.Format("The user {0} does not exist in Prirenor.", DomainAndUsername(domain, username)),
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.UserNotFound}",
                Status = (int)Saml2CodeErrors.UserNotFound,
                ParamError = DomainAndUsername(domain, username)
            };
        }

        /// <summary>
        /// Code 6008 with status 401, for an email shared by more than one user. The email is
        /// echoed into both the text and ParamError.
        /// </summary>
        public AuthErrorResponse EmailDuplicateError(string email)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.EmailDuplicate).ToString(),
                ErrorDescription = "More than one user of Prirenor has the email " + email + ".",
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.EmailDuplicate}",
                Status = (int)Saml2CodeErrors.EmailDuplicate,
                ParamError = email
            };
        }

        /// <summary>
        /// Code 6009 with status 500, for identity provider endpoints that are null or absent from
        /// configuration. No ParamError is set.
        /// </summary>
        public AuthErrorResponse IdPEndpointsError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.IdPEndpoints).ToString(),
                    ErrorDescription = "The IdP endpoints are null or they do not exist in the configuration.",
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    State = $"Saml2:{Saml2CodeErrors.IdPEndpoints}",
                    Status = (int)Saml2CodeErrors.IdPEndpoints
                };
            }
        }

        /// <summary>
        /// Code 6010 with status 500. ParamError carries the certificate subject, so the failing
        /// certificate can be identified from the response alone.
        /// </summary>
        public AuthErrorResponse PrivateKeyNotFoundError(string certificateSubject)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.PrivateKeyNotFound).ToString(),
                ErrorDescription = "The signing certificate " + certificateSubject + " has no private key.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.PrivateKeyNotFound}",
                Status = (int)Saml2CodeErrors.PrivateKeyNotFound,
                ParamError = certificateSubject
            };
        }

        /// <summary>
        /// Code 6011 with status 500, for when encryption is required but the identity provider
        /// metadata offers no key.
        /// </summary>
        public AuthErrorResponse EncryptionKeyNotFoundError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.EncryptionKeyNotFound).ToString(),
                    ErrorDescription = "The identity provider metadata has no encryption key, while messages are to be encrypted.",
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    State = $"Saml2:{Saml2CodeErrors.EncryptionKeyNotFound}",
                    Status = (int)Saml2CodeErrors.EncryptionKeyNotFound
                };
            }
        }

        /// <summary>
        /// Code 6012 with status 500, unlike BindingError's 400. The unsupported binding name goes
        /// into both the text and ParamError.
        /// </summary>
        public AuthErrorResponse LoginBindingNotSupportedError(string binding)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.LoginBindingNotSupported).ToString(),
                ErrorDescription = "The login binding " + binding + " is not supported.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.LoginBindingNotSupported}",
                Status = (int)Saml2CodeErrors.LoginBindingNotSupported,
                ParamError = binding
            };
        }

        /// <summary>
        /// Code 6013 with status 401, for an identity provider that could not authenticate the user
        /// without interaction.
        /// </summary>
        public AuthErrorResponse NoPassiveError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.NoPassive).ToString(),
                    ErrorDescription = "The identity provider could not authenticate the user passively.",
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    State = $"Saml2:{Saml2CodeErrors.NoPassive}",
                    Status = (int)Saml2CodeErrors.NoPassive
                };
            }
        }

        /// <summary>
        /// Code 6014 with status 401. The description is the identity provider's StatusMessage as
        /// sent, and ParamError is its status code value, or null when StatusCode is absent. status
        /// itself must not be null.
        /// </summary>
        public AuthErrorResponse ForgotPasswordError(Status status)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.ForgotPassword).ToString(),
                ErrorDescription = status.StatusMessage,
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.ForgotPassword}",
                Status = (int)Saml2CodeErrors.ForgotPassword,
                ParamError = status.StatusCode != null ? status.StatusCode.Value : null
            };
        }

        /// <summary>
        /// Code 6015 with status 401. With the StatusCode value
        /// urn:oasis:names:tc:SAML:2.0:status:Requester and the message "Denied", the text is "The
        /// identity provider answered with status urn:oasis:names:tc:SAML:2.0:status:Requester.
        /// Denied". A missing StatusCode leaves the code blank in the text and ParamError null.
        /// </summary>
        public AuthErrorResponse StatusError(Status status)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.Status).ToString(),
                ErrorDescription = "The identity provider answered with status " + (status.StatusCode != null ? status.StatusCode.Value : "") + ". " + status.StatusMessage,
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.Status}",
                Status = (int)Saml2CodeErrors.Status,
                ParamError = status.StatusCode != null ? status.StatusCode.Value : null
            };
        }

        /// <summary>
        /// Code 6016 with status 500, for identity provider metadata that failed to load.
        /// </summary>
        public AuthErrorResponse MetadataLoadError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.MetadataLoad).ToString(),
                    ErrorDescription = "The identity provider metadata could not be loaded.",
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    State = $"Saml2:{Saml2CodeErrors.MetadataLoad}",
                    Status = (int)Saml2CodeErrors.MetadataLoad
                };
            }
        }

        /// <summary>
        /// Code 6017 with status 401, for a signature that is present but fails verification.
        /// SignatureNotPresentError covers a signature that is missing.
        /// </summary>
        public AuthErrorResponse AssertionSignatureCouldNotBeVerifiedError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.AssertionSignatureCouldNotBeVerified).ToString(),
                    ErrorDescription = "The signature of the identity provider message could not be verified.",
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    State = $"Saml2:{Saml2CodeErrors.AssertionSignatureCouldNotBeVerified}",
                    Status = (int)Saml2CodeErrors.AssertionSignatureCouldNotBeVerified
                };
            }
        }

        /// <summary>
        /// Code 6018 with status 500. The missing piece is the local certificate that decrypts the
        /// assertion, whereas EncryptionKeyNotFoundError concerns the identity provider's key.
        /// </summary>
        public AuthErrorResponse EncryptionCertificateNotFoundError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.EncryptionCertificateNotFound).ToString(),
                    ErrorDescription = "The encryption certificate to decrypt the assertion is not configured.",
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    State = $"Saml2:{Saml2CodeErrors.EncryptionCertificateNotFound}",
                    Status = (int)Saml2CodeErrors.EncryptionCertificateNotFound
                };
            }
        }

        /// <summary>
        /// Code 6019 with status 401, for an assertion past its validity.
        /// </summary>
        public AuthErrorResponse AssertionIsExpiredError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.AssertionIsExpired).ToString(),
                    ErrorDescription = "The assertion has expired.",
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    State = $"Saml2:{Saml2CodeErrors.AssertionIsExpired}",
                    Status = (int)Saml2CodeErrors.AssertionIsExpired
                };
            }
        }

        /// <summary>
        /// Code 6020 with status 400, for a logout message that carries neither of the two expected
        /// parameters.
        /// </summary>
        public AuthErrorResponse LogoutRequestIsMalformedError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.LogoutRequestIsMalformed).ToString(),
                    ErrorDescription = "The logout request is malformed, missing parameter: SAMLResponse or SAMLRequest.",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Saml2:{Saml2CodeErrors.LogoutRequestIsMalformed}",
                    Status = (int)Saml2CodeErrors.LogoutRequestIsMalformed
                };
            }
        }

        /// <summary>
        /// Code 6021 with status 500. This is the logout counterpart of
        /// LoginBindingNotSupportedError, with the binding in both the text and ParamError.
        /// </summary>
        public AuthErrorResponse LogoutBindingNotSupportedError(string binding)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.LogoutBindingNotSupported).ToString(),
                ErrorDescription = "The logout binding " + binding + " is not supported.",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.LogoutBindingNotSupported}",
                Status = (int)Saml2CodeErrors.LogoutBindingNotSupported,
                ParamError = binding
            };
        }

        /// <summary>
        /// Code 6022 with status 500. The issuer is echoed into the text and ParamError, so the
        /// unmatched identity provider is visible.
        /// </summary>
        public AuthErrorResponse CanNotFindMetadataForIdPError(string issuer)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.CanNotFindMetadataForIdP).ToString(),
                ErrorDescription = "No metadata was found for the identity provider " + issuer + ".",
                HttpStatusCode = HttpStatusCode.InternalServerError,
                State = $"Saml2:{Saml2CodeErrors.CanNotFindMetadataForIdP}",
                Status = (int)Saml2CodeErrors.CanNotFindMetadataForIdP,
                ParamError = issuer
            };
        }

        /// <summary>
        /// Code 6023 with status 400, for a message arriving by neither GET nor POST. Unlike the
        /// two binding-not-supported methods, it takes no argument.
        /// </summary>
        public AuthErrorResponse BindingError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.Binding).ToString(),
                    ErrorDescription = "The message does not use a supported SAML2 binding (GET or POST).",
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    State = $"Saml2:{Saml2CodeErrors.Binding}",
                    Status = (int)Saml2CodeErrors.Binding
                };
            }
        }

        /// <summary>
        /// Code 6024 with status 401, for a message whose identity provider is not among the
        /// trusted ones.
        /// </summary>
        public AuthErrorResponse UnknownIDPError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.UnknownIDP).ToString(),
                    ErrorDescription = "Received a message from an untrusted identity provider.",
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    State = $"Saml2:{Saml2CodeErrors.UnknownIDP}",
                    Status = (int)Saml2CodeErrors.UnknownIDP
                };
            }
        }

        /// <summary>
        /// Code 6025 with status 401, for an incoming message that carries no signature at all.
        /// </summary>
        public AuthErrorResponse SignatureNotPresentError
        {
            get
            {
                return new AuthErrorResponse
                {
                    Name = ((int)Saml2CodeErrors.SignatureNotPresent).ToString(),
                    ErrorDescription = "There is no signature present in the incoming message.",
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    State = $"Saml2:{Saml2CodeErrors.SignatureNotPresent}",
                    Status = (int)Saml2CodeErrors.SignatureNotPresent
                };
            }
        }

        /// <summary>
        /// Code 6026 with status 400. The request type is echoed into both the text and ParamError.
        /// </summary>
        public AuthErrorResponse UnsupportedRequestTypeError(string requestType)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.UnsupportedRequestType).ToString(),
                ErrorDescription = "RequestType " + requestType + " is not supported.",
                HttpStatusCode = HttpStatusCode.BadRequest,
                State = $"Saml2:{Saml2CodeErrors.UnsupportedRequestType}",
                Status = (int)Saml2CodeErrors.UnsupportedRequestType,
                ParamError = requestType
            };
        }

        /// <summary>
        /// Code 6027 with status 401. Like the other user errors, it uses DomainAndUsername for
        /// both the text and ParamError.
        /// </summary>
        public AuthErrorResponse UserLockedAccountError(string domain, string username)
        {
            return new AuthErrorResponse
            {
                Name = ((int)Saml2CodeErrors.UserLockedAccount).ToString(),
                ErrorDescription = string.Format("The account of the user {0} is locked.", DomainAndUsername(domain, username)),
                HttpStatusCode = HttpStatusCode.Unauthorized,
                State = $"Saml2:{Saml2CodeErrors.UserLockedAccount}",
                Status = (int)Saml2CodeErrors.UserLockedAccount,
                ParamError = DomainAndUsername(domain, username)
            };
        }

        /// <summary>
        /// "CORP\ana", or "ana" alone when there is no domain.
        /// </summary>
        private static string DomainAndUsername(string domain, string username)
        {
            // A null or an empty domain both return the username unchanged, so a missing domain
            // never leaves a leading backslash.
            return string.IsNullOrEmpty(domain) ? username : domain + "\\" + username;
        }
    }
}
