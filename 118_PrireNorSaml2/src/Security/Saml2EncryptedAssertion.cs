/*
 * Turns an encrypted assertion element back into a plain assertion document using the service
 * provider's RSA private key. Calls must go in order: constructor, then LoadXml, then Decrypt.
 * Assertion stays null until Decrypt succeeds. Decrypt recovers the session key, chooses the
 * symmetric algorithm from the EncryptedData's EncryptionMethod, decrypts, and parses the result
 * as a new document.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using PrireNor.Saml2.Constants;

namespace PrireNor.Saml2.Security
{
    /// <summary>
    /// A saml:EncryptedAssertion (XML Encryption): the session key, carried in an EncryptedKey
    /// inside the EncryptedData's KeyInfo or beside it, is decrypted with the service provider's
    /// private key (RSA-OAEP or RSA 1.5); the assertion then with the session key (AES-CBC or
    /// Triple DES).
    /// </summary>
    public class Saml2EncryptedAssertion
    {
        private readonly RSA _privateKey;
        private XmlElement _encryptedAssertion;

        public Saml2EncryptedAssertion(RSA privateKey)
        {
            _privateKey = privateKey;
        }

        /// <summary>
        /// The decrypted assertion, once Decrypt has run.
        /// </summary>
        public XmlDocument Assertion { get; private set; }

        public void LoadXml(XmlElement encryptedAssertion)
        {
            _encryptedAssertion = encryptedAssertion;
        }

        public void Decrypt()
        {
            // The first xenc:EncryptedData anywhere under the element is used. If there is none,
            // First throws InvalidOperationException; calling Decrypt before LoadXml throws
            // NullReferenceException.
            XmlElement encryptedDataElement = _encryptedAssertion.GetElementsByTagName("EncryptedData", Saml2Constants.XmlEnc).OfType<XmlElement>().First();
            EncryptedData encryptedData = new EncryptedData();
            encryptedData.LoadXml(encryptedDataElement);

            EncryptedKey encryptedKey = encryptedData.KeyInfo.OfType<KeyInfoEncryptedKey>().Select(clause => clause.EncryptedKey).FirstOrDefault();
            if (encryptedKey == null)
            {
                // This fallback searches every descendant of the loaded element and takes the
                // first EncryptedKey. If none exists, First throws.
                XmlElement encryptedKeyElement = _encryptedAssertion.GetElementsByTagName("EncryptedKey", Saml2Constants.XmlEnc).OfType<XmlElement>().First();
                encryptedKey = new EncryptedKey();
                encryptedKey.LoadXml(encryptedKeyElement);
            }

            // OAEP is used only for the exact RSA-OAEP URL. A missing EncryptionMethod or any
            // other URL makes DecryptKey use RSA PKCS#1 v1.5.
            bool useOaep = encryptedKey.EncryptionMethod != null && encryptedKey.EncryptionMethod.KeyAlgorithm == EncryptedXml.XmlEncRSAOAEPUrl;
            byte[] sessionKey = EncryptedXml.DecryptKey(encryptedKey.CipherData.CipherValue, _privateKey, useOaep);

            // Setting Key decides the AES size: 16, 24 or 32 bytes give AES-128, 192 or 256,
            // whatever the URL says. DecryptData takes the IV from the front of the cipher value.
            // A null EncryptionMethod throws NullReferenceException.
            using (SymmetricAlgorithm algorithm = GetAlgorithm(encryptedData.EncryptionMethod.KeyAlgorithm))
            {
                algorithm.Key = sessionKey;
                byte[] plain = new EncryptedXml().DecryptData(encryptedData, algorithm);

                // XmlResolver null stops external resources from being resolved while the
                // decrypted text is parsed. PreserveWhitespace keeps the text exactly as
                // decrypted, which XML signature digests depend on.
                XmlDocument assertion = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
                assertion.LoadXml(Encoding.UTF8.GetString(plain));
                Assertion = assertion;
            }
        }

        /// <summary>
        /// Any of the three AES URLs maps to RijndaelManaged, and Triple DES maps to its own
        /// provider. Any other URL throws CryptographicException naming that URL.
        /// </summary>
        private static SymmetricAlgorithm GetAlgorithm(string algorithmUrl)
        {
            switch (algorithmUrl)
            {
                case EncryptedXml.XmlEncAES128Url:
                case EncryptedXml.XmlEncAES192Url:
                case EncryptedXml.XmlEncAES256Url:
                    return new RijndaelManaged();
                case EncryptedXml.XmlEncTripleDESUrl:
                    return new TripleDESCryptoServiceProvider();
                default:
                    throw new CryptographicException("Unsupported encryption algorithm " + algorithmUrl + ".");
            }
        }
    }
}
