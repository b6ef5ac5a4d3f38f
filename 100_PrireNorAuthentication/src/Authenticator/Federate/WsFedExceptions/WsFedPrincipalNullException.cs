/*
 * Wraps an inner exception as a principal-null error: the code is PrincipalNullError's Status and
 * the message is the inner one. innerException must not be null, since its Message is read in the
 * base call.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedPrincipalNullException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedPrincipalNullException(System.Exception innerException) : base(_errors.PrincipalNullError().Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.PrincipalNullError();
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
