/*
 * Maps a string to the same GUID every time by hashing its UTF-8 bytes with SHA-1.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace PrireNor.Commons.Converter
{
    /// <summary>
    /// Class to convert guids
    /// </summary>
    public static class ConvertGuid
    {
        public static Guid ToDeterministicGuid(string source)
        {
            var bytes = Encoding.UTF8.GetBytes(source);

            //NOTE: MD5CryptoServiceProvider throws an exception on FIPS compliant environments
            var hashAlgorithm = new SHA1CryptoServiceProvider();
            var hash = hashAlgorithm.ComputeHash(bytes);
            // SHA-1 yields 20 bytes and the Guid constructor needs exactly 16, so the last four
            // bytes are dropped.
            Array.Resize(ref hash, 16);

            return new Guid(hash);
        }
    }
}
