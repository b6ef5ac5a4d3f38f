using System.Collections.Generic;
using System.Security.Cryptography;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Specifies the interface to implement a hash provider factory.
    /// </summary>
    public interface IHashProviderFactory
    {
        /// <summary>
        /// Provides all the hash providers loaded using this behavior
        /// </summary>
        List<HashProvider> HashProviders { get; }

        /// <summary>
        /// Generates a new key using the provided hashing provider
        /// </summary>
        /// <param name="type">Hash provider to use</param>
        /// <param name="strKey">Passphrase</param>
        /// <param name="key">key genreated (salt + hashed data)</param>
        /// <remarks>True only if the method successfully generates the key</remarks>
        bool GenerateKey(ECryptographicHashProvider type, PrirenorSecureString strKey, out KeyInfo key);
    }
}
