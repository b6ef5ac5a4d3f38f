using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.Util.CertReader
{
    /// <summary>
    /// Reads the certificate of a ds:KeyInfo (its first ds:X509Data/ds:X509Certificate, base64 DER).
    /// </summary>
    public static class CertificateReader
    {
        /// <summary>
        /// Returns null when the KeyInfo holds no X509Certificate.
        /// </summary>
        public static X509Certificate2 ReadFromKeyInfo(XmlElement keyInfo)
        {
            XmlNodeList certificates = keyInfo.GetElementsByTagName("X509Certificate", Saml2Constants.XmlDSig);
            if (certificates.Count == 0)
            {
                return null;
            }

            // Metadata often wraps the base64 text over several lines.
            string base64 = certificates[0].InnerText.Replace("\r", "").Replace("\n", "").Replace(" ", "").Replace("\t", "");
            return new X509Certificate2(Convert.FromBase64String(base64));
        }
    }
}
