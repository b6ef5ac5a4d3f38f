/*
 * Computes SHA-1, SHA-256 and SHA-512 digests of byte arrays or file streams as extension methods
 * and turns the digest into text through a pluggable formatter. Each public method returns null
 * for null input, otherwise passes a fresh hash algorithm, the chosen formatter (lowercase hex
 * when none is given) and a hashing delegate to InternalSHASum, which runs the delegate, formats
 * the bytes and disposes the algorithm. A new formatter is made on every property read.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Prirenor.UtilCommon.Security.Cryptography
{
    public static class ChecksumUtils
    {

        public static IChecksumFormatter HexadecimalFormat
        {
            get
            {
                return new HexadecimalFormatter();
            }
        }

        public static IChecksumFormatter Base64Format
        {
            get
            {
                return new Base64Formatter();
            }
        }

        /// <summary>
        /// E.g. a SHA-1 digest is 20 bytes, so the default hex output has 40 characters.
        /// </summary>
        public static string SHA1Sum(this byte[] bytes, IChecksumFormatter checksumFormatter = null)
        {
            if (bytes == null)
            {
                return null;
            }

            return InternalSHASum(SHA1.Create(), checksumFormatter ?? HexadecimalFormat, sha1 => sha1.ComputeHash(bytes));
        }

        /// <summary>
        /// Hashes from the stream's current position to its end, so the stream must be positioned
        /// and readable; it is left open afterwards.
        /// </summary>
        public static string SHA1Sum(this FileStream fs, IChecksumFormatter checksumFormatter = null)
        {
            if (fs == null)
            {
                return null;
            }

            return InternalSHASum(SHA1.Create(), checksumFormatter ?? HexadecimalFormat, sha1 => sha1.ComputeHash(fs));
        }

        public static string SHA256Sum(this byte[] bytes, IChecksumFormatter checksumFormatter = null)
        {
            if (bytes == null)
            {
                return null;
            }

            return InternalSHASum(SHA256.Create(), checksumFormatter ?? HexadecimalFormat, sha512 => sha512.ComputeHash(bytes));
        }

        public static string SHA256Sum(this FileStream fs, IChecksumFormatter checksumFormatter = null)
        {
            if (fs == null)
            {
                return null;
            }

            return InternalSHASum(SHA256.Create(), checksumFormatter ?? HexadecimalFormat, sha256 => sha256.ComputeHash(fs));
        }

        /// <summary>
        /// 64 digest bytes give 128 hex characters or 88 base64 characters.
        /// </summary>
        public static string SHA512Sum(this byte[] bytes, IChecksumFormatter checksumFormatter = null)
        {
            if (bytes == null)
            {
                return null;
            }

            return InternalSHASum(SHA512.Create(), checksumFormatter ?? HexadecimalFormat, sha512 => sha512.ComputeHash(bytes));
        }

        public static string SHA512Sum(this FileStream fs, IChecksumFormatter checksumFormatter = null)
        {
            if (fs == null)
            {
                return null;
            }

            return InternalSHASum(SHA512.Create(), checksumFormatter ?? HexadecimalFormat, sha512 => sha512.ComputeHash(fs));
        }

        /// <summary>
        /// The using block disposes the algorithm even if hashing or formatting throws; callers
        /// pass a newly created instance, which cannot be reused afterwards.
        /// </summary>
        private static string InternalSHASum(HashAlgorithm hashAlgorithm, IChecksumFormatter checksumFormatter, Func<HashAlgorithm, byte[]> computeHash)
        {
            using (hashAlgorithm)
            {
                var bytes = computeHash(hashAlgorithm);
                return checksumFormatter.Format(bytes);
            }
        }

    }

    public class HexadecimalFormatter : IChecksumFormatter
    {
        private const string HEXADECIMAL_FORMAT = "{0:x2}";

        public string Format(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                // Two lowercase hex digits per byte, e.g. 10 becomes "0a" and 255 becomes "ff".
                sb.AppendFormat(HEXADECIMAL_FORMAT, bytes[i]);
            }
            return sb.ToString();
        }
    }

    public class Base64Formatter : IChecksumFormatter
    {
        /// <summary>
        /// Standard base64 with padding, e.g. 32 SHA-256 bytes give 44 characters.
        /// </summary>
        public string Format(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }
    }
}
