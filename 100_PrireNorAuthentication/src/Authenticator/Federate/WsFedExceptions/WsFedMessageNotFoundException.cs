/*
 * Wraps an inner exception as a message-not-found error: the code is MessageNotFoundError's Status
 * and the message is the inner one. innerException must not be null, since its Message is read in
 * the base call.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedMessageNotFoundException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedMessageNotFoundException(System.Exception innerException) : base(_errors.MessageNotFoundError().Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.MessageNotFoundError();
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
