/*
 * Pairs a resource name with its raw bytes and exposes a SHA-1 fingerprint of those bytes.
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.Catalog.Server.SystemMetadata.Entities
{
    public class SystemMetadataResource
    {
        public string nameResource;
        public byte[] bytes;
        private string hash;
        public string Hash => GetHash();



        /// <summary>
        /// Recomputed on every read; the dash-separated hex pairs are joined and lowercased into 40
        /// characters.
        /// </summary>
        private string GetHash()
        {
            using (var alg = new SHA1CryptoServiceProvider())
            {
                return BitConverter.ToString(alg.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
            }
        }


    }
}
