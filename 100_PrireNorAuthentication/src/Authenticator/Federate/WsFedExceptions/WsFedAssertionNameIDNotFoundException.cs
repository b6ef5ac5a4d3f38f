/*
 * Exception for a WS-Federation assertion without a NameID. It takes its status from the inherited
 * _errors member and keeps that error response so GetAuthErrorResponse can return it. Its
 * ParamError is copied to the base.
 */
using System;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedAssertionNameIDNotFoundException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedAssertionNameIDNotFoundException()
            : base(_errors.AssertionNameIDNotFoundError.Status)
        {
            _errorResponse = _errors.AssertionNameIDNotFoundError;
            ParamError = _errorResponse.ParamError;
        }

        /// <summary>
        /// innerException must not be null, since its Message is read in the base call.
        /// </summary>
        public WsFedAssertionNameIDNotFoundException(Exception innerException)
            : base(_errors.AssertionNameIDNotFoundError.Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.AssertionNameIDNotFoundError;
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
