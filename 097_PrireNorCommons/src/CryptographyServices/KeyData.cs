/*
 * Carries the secret that the cryptography services hash into keys, plus an optional hash key that
 * can be set only inside this assembly.
 */
namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Key data used by the cryptography services
    /// </summary>
    public class KeyData
    {
        /// <summary>
        /// The key
        /// </summary>
        private readonly PrirenorSecureString _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyData" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public KeyData(PrirenorSecureString key)
        {
            _key = key;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public PrirenorSecureString Key
        {
            get
            {
                // The secret is fixed at construction; AttributeCryptographyService and
                // PasswordCryptographyService pass it to GenerateKey for every operation.
                return _key;
            }
        }

        /// <summary>
        /// Gets the hash key.
        /// </summary>
        public PrirenorSecureString HashKey { get; internal set; }
    }
}
