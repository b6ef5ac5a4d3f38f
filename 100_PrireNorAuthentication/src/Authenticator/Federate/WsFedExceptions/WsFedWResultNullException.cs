/*
 * Wraps an inner exception as a WResult-null error: the code is WResultNullError's Status and the
 * message is the inner one. innerException must not be null, because its Message is read in the
 * base call.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedWResultNullException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedWResultNullException(System.Exception innerException) : base(_errors.WResultNullError().Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.WResultNullError();
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
