/*
 * Reports a federated user who is not enabled. The domain and username are kept both in the
 * AuthErrorResponse built by UserNotEnabledError and in settable public properties, so a catch
 * block can read them without parsing the response.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedUserNotEnabledException : WsfedException
    {
        private AuthErrorResponse _errorResponse;

        public string Domain { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Without an inner exception, only the Status code reaches the base. The overload below
        /// also forwards the inner exception and its Message, so that overload's argument must not
        /// be null.
        /// </summary>
        public WsFedUserNotEnabledException(string domain, string username) : base(_errors.UserNotEnabledError(domain, username).Status)
        {
            _errorResponse = _errors.UserNotEnabledError(domain, username);
            ParamError = _errorResponse.ParamError;
            Domain = domain;
            Username = username;
        }

        public WsFedUserNotEnabledException(string domain, string username, System.Exception innerException) : base(_errors.UserNotEnabledError(domain, username).Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.UserNotEnabledError(domain, username);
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
