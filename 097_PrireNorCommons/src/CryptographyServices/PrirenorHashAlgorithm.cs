/*
 * Turns a secret into key bytes by hashing it.
 */
using System;
using System.Security.Cryptography;

namespace PrireNor.Commons.CryptographyServices
{
    internal class PrirenorHashAlgorithm
    {
        /// <summary>
        /// Generates the key.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <param name="strKey">The String key.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool GenerateKey(HashAlgorithm algorithm, PrirenorSecureString strKey, out KeyInfo key)
        {
            try
            {
                // Each char of the secret contributes its low byte, matching how
                // PrirenorSecureString stores bytes.
                byte[] dataKey = strKey.ConvertToByteArray();
                byte[] genKey = algorithm.ComputeHash(dataKey);

                // The key length equals the hash length: 20 bytes for SHA1 and 32 for SHA-256.
                key = new KeyInfo(genKey.Length);
                genKey.CopyTo(key.KeyData, 0);

                return true;
            }
            catch (Exception)
            {
                // Any failure yields a new 20-byte KeyInfo and false, so the out parameter is
                // always assigned.
                key = new KeyInfo(20);
                return false;
            }
        }
    }
}
