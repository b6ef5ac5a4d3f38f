/*
 * Computes the MD5 digest of a string's UTF-8 bytes and returns it as 32 lowercase hex characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace Prirenor.Cloud.Catalog.Common.Hasher
{
    public static class Hasher
    {
        public static string GetHash(string input)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" keeps the leading zero, so byte 10 becomes "0a".
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
