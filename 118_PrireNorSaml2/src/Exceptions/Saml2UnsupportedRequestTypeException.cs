/*
 * Builds its message from the request type through _errors.UnsupportedRequestTypeError and keeps
 * no other state.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2UnsupportedRequestTypeException : Saml2Exception
    {
        public Saml2UnsupportedRequestTypeException(string requestType) : base(_errors.UnsupportedRequestTypeError(requestType))
        {
        }
    }
}
