using System.Xml;

namespace PrireNor.Saml2.Configuration
{
    /// <summary>
    /// Implemented by a class named in the IdP's SLO endpoint configuration; it receives every
    /// accepted assertion element before it is parsed.
    /// </summary>
    public interface ISaml2IdpTokenAccessor
    {
        void ReadToken(XmlElement assertion);
    }
}
