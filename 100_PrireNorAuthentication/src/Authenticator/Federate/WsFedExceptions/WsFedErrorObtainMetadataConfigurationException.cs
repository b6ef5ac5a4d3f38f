/*
 * Exception for metadata that could not be fetched from a given directory or URL. The location
 * goes into the error response, whose ParamError is copied to the base, and the inner exception's
 * message becomes this exception's message.
 */
using System;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Federate.WsFedExceptions
{
    public class WsFedErrorObtainMetadataConfigurationException : WsfedException
    {
        private readonly AuthErrorResponse _errorResponse;

        public WsFedErrorObtainMetadataConfigurationException(string metadataLocation, Exception innerException)
            : base(_errors.MetadataLocationNotFoundError(metadataLocation).Status, innerException.Message, innerException)
        {
            _errorResponse = _errors.MetadataLocationNotFoundError(metadataLocation);
            ParamError = _errorResponse.ParamError;
        }

        public override AuthErrorResponse GetAuthErrorResponse()
        {
            return _errorResponse;
        }
    }
}
