using System;
using PrireNor.Defs.Authentication;
using PrireNor.Saml2.Errors;

namespace PrireNor.Saml2.Exceptions
{
    /// <summary>
    /// Base of the SAML2 failures. Each one carries its error response (code, description,
    /// state), and the id of the assertion it concerns once the authenticator knows it.
    /// </summary>
    public abstract class Saml2Exception : FederateException
    {
        /// <summary>
        /// Shared by every subclass; the subclasses build their response from it in their
        /// constructor initializers.
        /// </summary>
        protected static readonly Saml2ErrorResponse _errors = new Saml2ErrorResponse();

        private readonly AuthErrorResponse _errorResponse;

        protected Saml2Exception(AuthErrorResponse errorResponse) : base(errorResponse.Status, errorResponse.ErrorDescription)
        {
            _errorResponse = errorResponse;
            ParamError = errorResponse.ParamError;
        }

        protected Saml2Exception(AuthErrorResponse errorResponse, Exception innerException) : base(errorResponse.Status, errorResponse.ErrorDescription, innerException)
        {
            _errorResponse = errorResponse;
            ParamError = errorResponse.ParamError;
        }

        public string AssertionId { get; set; }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
