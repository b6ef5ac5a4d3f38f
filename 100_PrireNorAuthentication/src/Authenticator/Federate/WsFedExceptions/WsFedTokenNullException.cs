/*
 * Wraps an inner exception as a token-null error: the code is TokenNullError's Status and the
 * message is the inner one. innerException must not be null, because its Message is read in the
 * base call.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedTokenNullException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedTokenNullException(System.Exception innerException) : base(_errors.TokenNullError().Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.TokenNullError();
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
