/*
 * Reports a federated user who was not found. The domain and username are kept both in the
 * AuthErrorResponse built by UserNotFoundError and in settable public properties, so a catch block
 * can read them without parsing the response.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedUserNotFoundException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public string Domain { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Without an inner exception, only the Status code reaches the base. The overload below
        /// also forwards the inner exception and its Message, so that overload's argument must not
        /// be null.
        /// </summary>
        public WsFedUserNotFoundException(string domain, string username) : base(_errors.UserNotFoundError(domain, username).Status)
        {
            _errorResponse = _errors.UserNotFoundError(domain, username);
            ParamError = _errorResponse.ParamError;
            Domain = domain;
            Username = username;
        }

        public WsFedUserNotFoundException(string domain, string username, System.Exception innerException) : base(_errors.UserNotFoundError(domain, username).Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.UserNotFoundError(domain, username);
            ParamError = _errorResponse.ParamError;
            Domain = domain;
            Username = username;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
