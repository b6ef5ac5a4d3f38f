/*
 * Defines the abstract base for WS-Federation exceptions and the generic one. A concrete exception
 * asks the shared WsFedErrorResponse for an AuthErrorResponse, passes its Status to
 * FederateException as the error code, copies its ParamError, and returns the stored response from
 * GetAuthErrorResponse.
 */
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public abstract class WsfedException : FederateException
    {
        protected static readonly WsFedErrorResponse _errors = new WsFedErrorResponse();

        protected WsfedException(int codError) : base(codError)
        {
        }

        protected WsfedException(int codError, string message) : base(codError, message)
        {
        }

        protected WsfedException(int codError, string message, System.Exception innerException) : base(codError, message, innerException)
        {
        }
    }

    public class WsFedGenericException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        /// <summary>
        /// The base call runs before the field can be assigned, so GenericError(message) is
        /// requested again for Status and ErrorDescription.
        /// </summary>
        public WsFedGenericException(string message = "") : base(_errors.GenericError(message).Status, _errors.GenericError(message).ErrorDescription)
        {
            _errorResponse = _errors.GenericError(message);
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
