/*
 * Encrypts and decrypts strings as Base64 text. It encodes the string to UTF-8, calls the
 * cryptography provider factory with AES_256, and derives the key on every call through the hash
 * provider factory. Both directions get the key from GenerateKey with the same fixed input, so the
 * decrypt path is paired with the encrypt path. Null, empty and whitespace-only input is returned
 * unchanged by both methods.
 */
using System;
using System.Text;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.CryptographyServices.Cloud
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class CloudCryptographyService : ICloudCryptographyService
    {
        private ICryptographyProviderFactory _cryptographyProviderService;
        private IHashProviderFactory _hashProviderService;
        private readonly Encoding Encoding = new UTF8Encoding(); // Creates encoding that does not contain the Unicode preamble bytes

        #region Constructors

        public CloudCryptographyService(
            ICryptographyProviderFactory cryptographyProviderFactory,
            IHashProviderFactory hashProviderFactory
            )
        {
            _cryptographyProviderService = cryptographyProviderFactory;
            _hashProviderService = hashProviderFactory;
        }
        #endregion

        public string EncryptDataToBase64(string dataToEncrypt)
        {
            if (string.IsNullOrWhiteSpace(dataToEncrypt))
                return dataToEncrypt;

            var key = GenerateKey();
            var dataToEncryptBytes = Encoding.GetBytes(dataToEncrypt);
            var encryptedBytes = _cryptographyProviderService.EncryptData(ECryptographicSymetricProvider.AES_256, key, dataToEncryptBytes);
            return Convert.ToBase64String(encryptedBytes);
        }

        public string DecryptDataFromBase64(string dataToDecrypt)
        {
            if (string.IsNullOrWhiteSpace(dataToDecrypt))
                return dataToDecrypt;

            var key = GenerateKey();
            // Throws FormatException when the text is not valid Base64.
            var dataToDencryptBytes = Convert.FromBase64String(dataToDecrypt);
            var decriptedBytes = _cryptographyProviderService.DecryptData(ECryptographicSymetricProvider.AES_256, key, dataToDencryptBytes);
            return Encoding.GetString(decriptedBytes);
        }

        private KeyInfo GenerateKey()
        {
            KeyInfo key;
            // A constant GUID wrapped in PrirenorSecureString is the key material for both
            // encryption and decryption.
            var secureKey = new PrirenorSecureString(new Guid("E25FFEDD-DED9-4AAF-B731-0AD9D4DC8BDE"));
            _hashProviderService.GenerateKey(ECryptographicHashProvider.SHA_256, secureKey, out key);
            return key;
        }
    }
}
