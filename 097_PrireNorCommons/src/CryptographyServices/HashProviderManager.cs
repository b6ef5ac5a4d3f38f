/*
 * Derives encryption keys by hashing a secret with SHA1 or SHA-256, chosen by id. A provider list
 * built on first access holds one hash instance per algorithm. GenerateKey looks up the entry and
 * passes its instance to PrirenorHashAlgorithm.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Administrador de Hash Providers
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class HashProviderManager : IHashProviderFactory
    {
        #region Fields

        /// <summary>
        /// The providers
        /// </summary>
        private List<HashProvider> _providers;

        #endregion

        #region Attributes

        /// <summary>
        /// Gets the hash providers.
        /// </summary>
        /// <value>
        /// The hash providers.
        /// </value>
        public List<HashProvider> HashProviders
        {
            get
            {
                // Built once per instance, so every call to GenerateKey reuses the same SHA1 and
                // SHA-256 objects.
                if (_providers == null)
                {
                    _providers = new List<HashProvider>();
                    _providers.Add(new HashProvider( ECryptographicHashProvider.SHA1, "SHA1", "SHA1 (160 bits)", new SHA1CryptoServiceProvider()));
                    _providers.Add(new HashProvider(ECryptographicHashProvider.SHA_256, "SHA-256", "SHA2 (256 bits)", new SHA256CryptoServiceProvider()));                    
                }
                return _providers;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generates a Key
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="strKey">The String key.</param>
        /// <param name="key">The key.</param>
        /// <returns>
        /// Key
        /// </returns>
        /// <exception cref="System.ArgumentException">Provider {0} not found</exception>
        public bool GenerateKey(ECryptographicHashProvider type, PrirenorSecureString strKey, out KeyInfo key)
        {
            // Only SHA1 and SHA_256 are registered; any other id, such as None, throws
            // ArgumentException below.
            HashProvider provider = this.HashProviders.Find(p => p.Type == type);
            if (provider == null)
            {
                throw new ArgumentException(string.Format("Provider {0} not found", type));
            }

            // Returns false with a fallback KeyInfo when hashing throws, so the caller still
            // receives a key object to clean.
            return algorithm.GenerateKey(provider.Algorithm, strKey, out key);
        }

        #endregion

        /// <summary>
        /// Declared after the methods but initialised with the instance like any field, so it
        /// exists before HashProviders is first used.
        /// </summary>
        private PrirenorHashAlgorithm algorithm = new PrirenorHashAlgorithm();
    }
}
