/*
 * Encrypts password strings to a text form, the prefix "CRYPT.3.PRIRENOR:" plus Base64 ciphertext,
 * and decrypts them back. Unlike the attribute service it stores no algorithm ids, so both
 * directions use the symmetric and hash algorithms from the configuration loaded in the
 * constructor. A value can only be decrypted under the same configuration and key that encrypted
 * it.
 */
using System;
using System.Text;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.CryptographyServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class PasswordCryptographyService : IPasswordCryptographyService
    {

        #region Constants

        /// <summary>
        /// The crypt prefix
        /// </summary>
        private const string CryptPrefix = "CRYPT.3.PRIRENOR:";

        #endregion

        #region Fields

        /// <summary>
        /// The encoding
        /// </summary>
        private static readonly Encoding Encoding = new UTF8Encoding();

        /// <summary>
        /// The cryptography service
        /// </summary>
        private readonly ICryptographyProviderFactory _cryptographyService;

        /// <summary>
        /// The hash service
        /// </summary>
        private readonly IHashProviderFactory _hashService;

        /// <summary>
        /// The parameters
        /// </summary>
        private CryptographyConfiguration _params;

        /// <summary>
        /// The information
        /// </summary>
        private KeyInfo _info;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordCryptographyService" /> class.
        /// </summary>
        /// <param name="cryptographyParametersFactory">The cryptography parameters factory.</param>
        /// <param name="cryptographyService">The cryptography service.</param>
        /// <param name="hashService">The hash service.</param>
        public PasswordCryptographyService(ICryptographyParametersFactory cryptographyParametersFactory, 
            ICryptographyProviderFactory cryptographyService,
            IHashProviderFactory hashService)
        {
            _cryptographyService = cryptographyService;
            _hashService = hashService;           
            // Loaded once here, so configuration changes are not seen until a new instance is
            // created.
            _params = cryptographyParametersFactory.GetInstance(ECryptographyParameters.PasswordParameters).LoadConfiguration();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encrypts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The password encrypted using Crypt format</returns>
        public string Encrypt(string value)
        {
            // null, empty and whitespace-only values come back unchanged rather than encrypted.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // The derived key is stored in _info and replaced on every Encrypt or DecryptData
            // call.
            this._hashService.GenerateKey(this._params.Parameters.HashAlgorithm, this._params.Key.Key, out this._info);
            // The UTF-8 bytes of the password are encrypted, and DecryptData decodes with the same
            // encoding.
            var inputData = Encoding.GetBytes(value);
            var outputData = _cryptographyService.EncryptData(this._params.Parameters.SymetricAlgorithm, this._info, inputData);
            // Base64 keeps the ciphertext printable, and the result always begins with the
            // 17-character prefix.
            return CryptPrefix + Convert.ToBase64String(outputData);
        }

        /// <summary>
        /// Decrypts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The original password</returns>
        /// <exception cref="CryptographyServiceException">
        /// The value does not seems to be a valid encrypted password
        /// </exception>
        public string Decrypt(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            // StartsWith here uses a culture-sensitive comparison; a missing prefix throws instead
            // of returning the input, unlike the attribute service's Valid methods.
            if (!value.StartsWith(CryptPrefix))
            {
                throw new CryptographyServiceException("Invalid encrypted password");
            }

            return DecryptData(value);
        }

        /// <summary>
        /// Decrypts the data.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Original data</returns>
        private string DecryptData(string value)
        {
            this._hashService.GenerateKey(this._params.Parameters.HashAlgorithm, this._params.Key.Key, out this._info);           
            // Strips the 17-character prefix; text after it that is not valid Base64 throws
            // FormatException.
            var inputData = Convert.FromBase64String(value.Substring(CryptPrefix.Length));
            var outputData = this._cryptographyService.DecryptData(this._params.Parameters.SymetricAlgorithm, this._info, inputData);
            // Bytes that are not valid UTF-8 decode to replacement characters rather than failing.
            return Encoding.GetString(outputData);
        }

        #endregion
    }
}
