/*
 * Reports a missing required parameter. It has no inner exception and passes only the Status code
 * to the base, with no message. The parameter name reaches the caller only through the response
 * that WsFedRequiredParametersMissingError builds.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedRequiredParametersMissingException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedRequiredParametersMissingException(string parameter) : base(_errors.WsFedRequiredParametersMissingError(parameter).Status)
        {
            _errorResponse = _errors.WsFedRequiredParametersMissingError(parameter);
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
