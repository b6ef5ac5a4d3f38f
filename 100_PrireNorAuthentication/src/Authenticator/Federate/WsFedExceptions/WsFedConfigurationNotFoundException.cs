/*
 * Exception signalling WS-Federation configuration that did not load. Each of the three
 * constructors passes the configuration-not-found status from the inherited _errors member to the
 * base; _errors must be static to be used there. Each keeps that response for GetAuthErrorResponse
 * and copies its ParamError. They differ only in adding a custom message or an inner exception.
 */
using System;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedConfigurationNotFoundException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedConfigurationNotFoundException()
            : base(_errors.WsFedConfigurationNotFoundError.Status)
        {
            _errorResponse = _errors.WsFedConfigurationNotFoundError;
            ParamError = _errorResponse.ParamError;
        }

        public WsFedConfigurationNotFoundException(string message)
            : base(_errors.WsFedConfigurationNotFoundError.Status, message)
        {
            _errorResponse = _errors.WsFedConfigurationNotFoundError;
            ParamError = _errorResponse.ParamError;
        }

        /// <summary>
        /// A null innerException fails here, as its Message is read before the body runs.
        /// </summary>
        public WsFedConfigurationNotFoundException(Exception innerException)
            : base(_errors.WsFedConfigurationNotFoundError.Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.WsFedConfigurationNotFoundError;
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
