using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Util.CertReader;

namespace PrireNor.Saml2.Schema.Metadata
{
    /// <summary>
    /// The IdP's SAML 2.0 metadata (md:EntityDescriptor with an md:IDPSSODescriptor): its entity
    /// id, its keys and its single sign-on and single logout endpoints.
    /// </summary>
    public class Saml2MetadataDocument
    {
        private readonly List<IDPEndPointElement> _ssoEndpoints = new List<IDPEndPointElement>();
        private readonly List<IDPEndPointElement> _sloEndpoints = new List<IDPEndPointElement>();

        /// <summary>
        /// Reads the first md:EntityDescriptor of the document (the root, or the first one of an
        /// md:EntitiesDescriptor) that has an md:IDPSSODescriptor.
        /// </summary>
        public Saml2MetadataDocument(XmlDocument document)
        {
            XmlElement idpDescriptor = document.GetElementsByTagName("IDPSSODescriptor", Saml2Constants.Metadata).Cast<XmlElement>().FirstOrDefault();
            if (idpDescriptor == null)
            {
                throw new XmlException("The metadata has no IDPSSODescriptor element.");
            }

            EntityId = ((XmlElement)idpDescriptor.ParentNode).GetAttribute("entityID");
            Keys = new List<KeyDescriptor>();

            foreach (XmlElement child in idpDescriptor.ChildNodes.OfType<XmlElement>())
            {
                if (child.NamespaceURI != Saml2Constants.Metadata)
                {
                    continue;
                }

                switch (child.LocalName)
                {
                    case "KeyDescriptor":
                        XmlElement keyInfo = child.GetElementsByTagName("KeyInfo", Saml2Constants.XmlDSig).Cast<XmlElement>().FirstOrDefault();
                        if (keyInfo != null)
                        {
                            string use = child.GetAttribute("use");
                            Keys.Add(new KeyDescriptor
                            {
                                Use = use == "signing" ? KeyTypes.Signing : use == "encryption" ? (KeyTypes?)KeyTypes.Encryption : null,
                                Certificate = CertificateReader.ReadFromKeyInfo(keyInfo)
                            });
                        }
                        break;
                    case "SingleSignOnService":
                        AddEndpoint(_ssoEndpoints, child);
                        break;
                    case "SingleLogoutService":
                        AddEndpoint(_sloEndpoints, child);
                        break;
                }
            }
        }

        /// <summary>
        /// The IdP's entity id (entityID of its EntityDescriptor).
        /// </summary>
        public string EntityId { get; private set; }

        /// <summary>
        /// Every key of the IdP, whatever its use.
        /// </summary>
        public List<KeyDescriptor> Keys { get; private set; }

        /// <summary>
        /// The keys for the given use; a key published without a use serves both.
        /// </summary>
        public List<KeyDescriptor> GetKeys(KeyTypes keyType)
        {
            return Keys.Where(key => key.Use == null || key.Use == keyType).ToList();
        }

        /// <summary>
        /// The SingleSignOnService endpoints of the HTTP-POST and HTTP-Redirect bindings, in
        /// metadata order.
        /// </summary>
        public List<IDPEndPointElement> SSOEndpoints()
        {
            return _ssoEndpoints;
        }

        /// <summary>
        /// The SingleLogoutService endpoints of the HTTP-POST and HTTP-Redirect bindings, in
        /// metadata order.
        /// </summary>
        public List<IDPEndPointElement> SLOEndpoints()
        {
            return _sloEndpoints;
        }

        /// <summary>
        /// Endpoints of other bindings (Artifact, SOAP) are not used by the service provider and
        /// are skipped.
        /// </summary>
        private static void AddEndpoint(List<IDPEndPointElement> endpoints, XmlElement element)
        {
            string binding = element.GetAttribute("Binding");
            FederationBindingProtocol protocol;
            if (binding == Saml2Constants.BindingHttpPost)
            {
                protocol = FederationBindingProtocol.Post;
            }
            else if (binding == Saml2Constants.BindingHttpRedirect)
            {
                protocol = FederationBindingProtocol.Redirect;
            }
            else
            {
                return;
            }

            endpoints.Add(new IDPEndPointElement { Binding = protocol, Url = element.GetAttribute("Location") });
        }
    }
}
