/*
 * Maps symmetric algorithm ids to concrete .NET ciphers and hands the encryption work to
 * PrirenorCryptoAlgorithm. A provider list built on first access records, for each id, its key
 * size in bits, its block size in bytes, the hash algorithms listed for it and a cipher instance.
 * Every public method looks up that entry by id and passes it on together with the key. The block
 * size also drives the size estimate used to size storage for encrypted values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Each public method is a lookup followed by one delegated call, so an unregistered id always
    /// fails with ArgumentException before any data is touched.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CryptographySymetricManager : ICryptographyProviderFactory
    {
        #region Fields

        /// <summary>
        /// The algorithm
        /// </summary>
        private PrirenorCryptoAlgorithm _algorithm = new PrirenorCryptoAlgorithm();

        /// <summary>
        /// The providers
        /// </summary>
        private List<CryptographySymetricProvider> _providers;

        #endregion

        #region Properties

        /// <summary>
        /// Symetrics the providers.
        /// </summary>
        public List<CryptographySymetricProvider> SymetricProviders
        {
            get
            {
                // Built once per instance and reused, so later calls get the same cipher objects.
                if (_providers == null)
                {
                    _providers = new List<CryptographySymetricProvider>();

                    // Key sizes here count parity bits: 192 bits hold 168 effective bits for
                    // three-key Triple DES, 128 hold 112 for two-key Triple DES, and 64 hold 56
                    // for DES.
                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.TDEA_1,
                        "TDEA-1",
                        "Triple DES 1 (Key = 168 Bits, Block = 8 bytes)",
                        192, 8,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA_256 },
                        new TripleDESCryptoServiceProvider()));

                    // SHA1 is listed only where the key needs no more than 128 bits, since its
                    // output is 20 bytes (160 bits); the 192 and 256 bit keys list only SHA-256,
                    // whose 32 bytes cover them.
                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.TDEA_2,
                        "TDEA-2",
                        "Triple DES 2 (Key = 112 Bits, Block = 8 bytes)",
                        128, 8,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA1, ECryptographicHashProvider.SHA_256 },
                        new TripleDESCryptoServiceProvider()));

                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.DES,
                        "DES",
                        "DES (Key = 56 bits, Block = 8 bytes)",
                        64, 8,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA1, ECryptographicHashProvider.SHA_256 },
                        new DESCryptoServiceProvider()));

                    // The AES entries share the 16-byte block and differ only in key size and
                    // listed hashes.
                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.AES_128,
                        "AES-128",
                        "AES 128 (Key = 128 Bits, Block = 16 bytes)",
                        128, 16,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA1, ECryptographicHashProvider.SHA_256 },
                        new AesCryptoServiceProvider()));

                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.AES_192,
                        "AES-192",
                        "AES 192 (Key = 192 Bits, Block = 16 bytes)",
                        192, 16,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA_256 },
                        new AesCryptoServiceProvider()));

                    _providers.Add(new CryptographySymetricProvider(ECryptographicSymetricProvider.AES_256,
                        "AES-256",
                        "AES 256 (Key = 256 Bits, Block = 16 bytes)",
                        256, 16,
                        new List<ECryptographicHashProvider> { ECryptographicHashProvider.SHA_256 },
                        new AesCryptoServiceProvider()));
                }

                return _providers;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encrypts the data.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="keyInfo">The key information.</param>
        /// <param name="strData">The String data to encrypted.</param>
        /// <returns>Encrypted string</returns>
        public string EncryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, string strData)
        {
            CryptographySymetricProvider provider = GetSymetricProvider(type);

            // The string overloads go straight to PrirenorCryptoAlgorithm after the same provider
            // lookup as the byte overloads.
            return _algorithm.EncryptData(provider, keyInfo, strData);
        }

        /// <summary>
        /// Decrypts the data.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="keyInfo">The key information.</param>
        /// <param name="strData">The String data already encrypted.</param>
        /// <returns>Decrypted string</returns>
        public string DecryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, string strData)
        {
            CryptographySymetricProvider provider = GetSymetricProvider(type);

            return _algorithm.DecryptData(provider, keyInfo, strData);
        }

        /// <summary>
        /// Encrypts the data.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="keyInfo">The key information.</param>
        /// <param name="data">Data to encrypt</param>
        /// <returns>The data already  Encrypted</returns>
        public byte[] EncryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, byte[] data)
        {
            CryptographySymetricProvider provider = GetSymetricProvider(type);

            // AttributeCryptographyService and PasswordCryptographyService call this with the key
            // from IHashProviderFactory.GenerateKey.
            return _algorithm.EncryptData(provider, keyInfo, data);
        }

        /// <summary>
        /// Decrypts the data.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="keyInfo">The key information.</param>        
        /// <param name="data">The data already encrypted</param>
        /// <returns>
        /// The data encrypted
        /// </returns>
        public byte[] DecryptData(ECryptographicSymetricProvider type, KeyInfo keyInfo, byte[] data)
        {
            CryptographySymetricProvider provider = GetSymetricProvider(type);

            // The id must be the one used for encryption; AttributeCryptographyService reads it
            // from the data header, and PasswordCryptographyService takes it from its
            // configuration.
            return _algorithm.DecryptData(provider, keyInfo, data);
        }

        /// <summary>
        /// Gets the size of the estimated encrypted data.
        /// <remarks>
        /// The returned data size will be greater or eqal than the real one
        /// </remarks>
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="dataSize">Size of the data.</param>
        /// <returns>
        /// The estimated size of the data
        /// </returns>
        public int GetEstimatedEncryptedDataSize(ECryptographicSymetricProvider type, int dataSize)
        {
            var provider = this.GetSymetricProvider(type);
            
            // Integer division plus one more block always gives the next block boundary strictly
            // above dataSize: 104 bytes with a 16-byte block gives 112, and an exact multiple such
            // as 16 gives 32.
            return ((dataSize / provider.Block) + 1) * provider.Block;
        }

        /// <summary>
        /// Gets the symetric provider.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Cryptography symether provider</returns>
        /// <exception cref="System.ArgumentException">Provider {0} not found</exception>
        private CryptographySymetricProvider GetSymetricProvider(ECryptographicSymetricProvider type)
        {
            // Linear search over the six entries; ids such as None are not registered.
            var provider = this.SymetricProviders.Find(p => p.Type == type);
            if (provider == null)
            {
                // A header byte corrupted into an unknown id also ends here.
                throw new ArgumentException(string.Format("Provider {0} not found", type));
            }
            return provider;
        }

        #endregion
    }
}
