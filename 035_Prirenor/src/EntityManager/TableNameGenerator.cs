/*
 * Builds a random string of uppercase letters and digits of the requested length, using
 * cryptographic random bytes.
 */
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.EntityManager
{
    internal class TableNameGenerator
    {
        /// <summary>
        /// Returns a random key
        /// </summary>
        /// <param name="maxSize">Size of the key</param>
        /// <returns>An alphanumeric random key</returns>
        public static string GetUniqueKey(int maxSize)
        {
            char[] chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890".ToCharArray();
            var data = new byte[maxSize];

            using (var crypto = new RNGCryptoServiceProvider())
            {
                crypto.GetNonZeroBytes(data);
            }

            var result = new StringBuilder(maxSize);
            foreach (byte b in data)
            {
                // Each nonzero byte is taken modulo 36, the alphabet length. For example, byte 37
                // gives index 1, which is B.
                result.Append(chars[b % (chars.Length)]);
            }

            return result.ToString();
        }
    }
}
