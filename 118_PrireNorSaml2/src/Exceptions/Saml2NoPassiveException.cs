/*
 * Wraps the _errors.NoPassiveError message in a Saml2Exception and adds no data.
 */
namespace PrireNor.Saml2.Exceptions
{
    public class Saml2NoPassiveException : Saml2Exception
    {
        public Saml2NoPassiveException() : base(_errors.NoPassiveError)
        {
        }
    }
}
