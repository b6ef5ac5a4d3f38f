/*
 * Recognises encrypted values by their text prefix and generates random passwords. A string counts
 * as encrypted when it starts with CRYPT, is longer than seven characters, and its first seven
 * characters, with the dot turned into an underscore, parse as an ECryptType name. Byte arrays are
 * tested by decoding at most their first 16 bytes as UTF-8 and applying the same string test.
 */
using System;
using System.Text;

namespace Prirenor.Crypto.Encrypt
{
    public class EncryptUtil
    {
        /// <summary>
        /// Length of a prefix such as "CRYPT.4", without the colon. GetEncryptionPrefix reads
        /// exactly this many characters.
        /// </summary>
        public int PREFIX_LENGTH = 7;

        private const string PRIRENOR_PREFIX = "CRYPT";

        /// <summary>
        /// Verify is a value is encrypted
        /// </summary>
        /// <param name="sValue">Value to verify</param>
        /// <returns>True if string is encrypted or false</returns>
        public bool IsEncrypted(string sValue)
        {
            if (GetEncryptionPrefix(sValue) != ECryptType.NONE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Verify is a value is encrypted
        /// </summary>
        /// <param name="data">Value to verify</param>
        /// <returns>True if the value is encrypted or false</returns>
        public bool IsEncrypted(byte[] data)
        {
            return (GetEncryptionPrefix(data) != ECryptType.NONE);
        }

        /// <summary>
        /// Generate a random password
        /// </summary>
        /// <param name="iMinLength">Min lenght</param>
        /// <param name="iMaxLength">Max lenght</param>
        /// <returns>New random password</returns>
        public string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            // SecureRandomCRYPT.Next excludes its upper bound, so the length runs from iMinLength
            // to iMaxLength - 1. For example, 8 and 12 give 8 to 11 characters, and equal bounds
            // always give that length.
            int length = SecureRandomCRYPT.Next(iMinLength, iMaxLength);
            char[] password = new char[length];

            for (int i = 0; i < length; ++i)
            {
                // Is it a number?
                if (SecureRandomCRYPT.Next(100) < 10)
                {
                    // Next(48, 58) yields the ASCII codes of '0' to '9'. Since Next(100) returns 0
                    // to 99, about one character in ten is a digit.
                    password[i] = (char)SecureRandomCRYPT.Next(48, 58);
                }
                else
                {
                    // Next(100) above 50 holds for 49 of the 100 values. Adding 32 turns an ASCII
                    // capital from Next(65, 91), A to Z, into the matching lowercase letter.
                    bool isLower = SecureRandomCRYPT.Next(100) > 50;
                    password[i] = (char)(SecureRandomCRYPT.Next(65, 91) + ((isLower) ? 32 : 0));
                }
            }

            return new string(password);
        }

        /// <summary>
        /// Identify the prefix used by the encrypted value
        /// </summary>
        /// <param name="sValue">Value to verify</param>
        /// <returns>Encryption type</returns>
        public ECryptType GetEncryptionPrefix(string sValue)
        {
            // Starts with the encryption prefix
            if (!string.IsNullOrEmpty(sValue) && sValue.StartsWith(PRIRENOR_PREFIX) && sValue.Length > PREFIX_LENGTH)
            {
                // For "CRYPT.4:AbC" the seven characters are "CRYPT.4", which becomes "CRYPT_4"
                // and parses to CRYPT_4. The length check requires at least one character after
                // those seven, although the colon itself is never checked.
                string prefix = sValue.Substring(0, PREFIX_LENGTH);
                if (prefix.Length > 0)
                {
                    try
                    {
                        // A prefix with an unknown digit, such as "CRYPT.9", is not a member name,
                        // so Parse throws and the catch returns NONE. The longer form
                        // "CRYPT.1.PRIRENOR:" also starts with "CRYPT.1" and maps to CRYPT_1.
                        return (ECryptType)System.Enum.Parse(typeof(ECryptType), prefix.Replace(".", "_"));
                    }
                    catch
                    {
                        return ECryptType.NONE;
                    }
                }
            }
            return ECryptType.NONE;
        }

        /// <summary>
        /// Identify the prefix used by the encrypted value
        /// </summary>
        /// <param name="data">Byte[] value to verify</param>
        /// <returns>Encryption type</returns>
        public ECryptType GetEncryptionPrefix(byte[] data)
        {
            if (data == null)
            {
                return ECryptType.NONE;
            }
            // At most 16 bytes are decoded, which is enough for the seven-character prefix. An
            // array of eight bytes or fewer decodes to at most eight characters, and anything
            // under eight always yields NONE.
            string prefix = GetEncoding().GetString(data, 0, Math.Min(16, data.Length));
            return GetEncryptionPrefix(prefix);
        }

        public UTF8Encoding GetEncoding()
        {
            // A new UTF-8 encoder is created on each call. All string and byte conversions in the
            // algorithms go through it, so both directions use the same encoding.
            return new UTF8Encoding();
        }
    }
}
