using PrireNor.Defs.Authentication;

namespace PrireNor.Saml2.Errors
{
    public interface ISaml2ErrorResponse
    {
        /// <summary>
        /// A null or empty message gives a fixed description.
        /// </summary>
        AuthErrorResponse GenericError(string message);
    }
}
