/*
 * Describes one symmetric cipher option: its enum type, display text, key size, block length, the
 * SymmetricAlgorithm doing the work and the hash providers allowed with it. The encryption code
 * reads Algorithm, KeySize and Block to set up each transform.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PrireNor.Commons.CryptographyServices {
    
    public class CryptographySymetricProvider {
        internal CryptographySymetricProvider(ECryptographicSymetricProvider type, string name, string description,
                                              int keySize, int block,
                                              List<ECryptographicHashProvider> hashProviders,
                                              SymmetricAlgorithm algorithm) {
            Type = type;
            Name = name;
            Description = description;
            Algorithm = algorithm;
            KeySize = keySize;
            Block = block;
            _hashProviders = hashProviders;
        }

        
        public ECryptographicSymetricProvider Type { get; private set; }

        
        public string Name { get; private set; }

        
        public string Description { get; private set; }

        
        /// <summary>
        /// Key size in bits; the encryption code assigns it to the algorithm and takes KeySize / 8
        /// key bytes, e.g. 256 gives 32.
        /// </summary>
        public int KeySize { get; private set; }

        
        /// <summary>
        /// Passed to the cipher code as the IV length: decryption reads this many leading bytes of
        /// the input as the IV.
        /// </summary>
        public int Block { get; private set; }

        internal SymmetricAlgorithm Algorithm { get; private set; }

        
        private List<ECryptographicHashProvider> _hashProviders;

        /// <summary>
        /// Created empty on first read when none was supplied, so IsValidHash never sees null.
        /// </summary>
        internal List<ECryptographicHashProvider> HashProviders {
            get {
                if (_hashProviders == null)
                    _hashProviders = new List<ECryptographicHashProvider>();

                return _hashProviders;
            }
            set { _hashProviders = value; }
        }

        
        public bool IsValidHash(ECryptographicHashProvider hashType) {
            return HashProviders.Contains(hashType);
        }

        
        /// <summary>
        /// Hyphens become underscores before Enum.Parse, so a display name like 'X-Y' maps to
        /// member X_Y; a name with no matching member throws.
        /// </summary>
        public static ECryptographicSymetricProvider GetFromDisplayName(string provider) {
            return (ECryptographicSymetricProvider)Enum.Parse(typeof(ECryptographicSymetricProvider), provider.ToString().Replace("-", "_"));
        }
    }
}
