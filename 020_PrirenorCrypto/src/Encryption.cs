/*
 * Public static front end of the library, in which every method forwards to EncryptionService.
 * That service recognises prefixes, picks the algorithm, and passes unprefixed values through
 * unchanged. Encryption defaults to CRYPT_4 and skips values that already carry a known prefix.
 */
using Prirenor.Crypto.Encrypt;

namespace Prirenor.Crypto
{
    public class Encryption
    {
        /// <summary>
        /// Decryt an encripted String
        /// </summary>
        /// <param name="sKey">Unused Key</param>
        /// <param name="sValue">Encripted string</param>
        /// <returns>String Unencrypted</returns>
        public static string DecryptString(string sKey, string sValue)
        {
            // sKey is ignored. Decryption uses the key strings in SymmetricalBase, with the
            // algorithm chosen by the value's prefix.
            return EncryptionService.DecryptData(sValue);
        }

        /// <summary>
        /// Decryt an encripted String
        /// </summary>
        /// <param name="sValue">Encrypted string</param>
        /// <returns>String Unencrypted</returns>
        public static string DecryptString(string sValue)
        {
            // A string with no recognised prefix, including null or empty, comes back unchanged. A
            // "CRYPT.2:" hash also comes back unchanged, since SHA-512 decryption returns its
            // input.
            return EncryptionService.DecryptData(sValue);
        }

        /// <summary>
        /// Decryt an encrypted byte[]
        /// </summary>
        /// <param name="value">Encrypted byte[] value</param>
        /// <returns>Byte[] Unencrypted</returns>
        public static byte[] DecryptBytes(byte[] value)
        {
            // Bytes without a recognised prefix in their first 16 bytes are returned as they are.
            // For CRYPT_4 the result is the raw decrypted bytes, with no header removed.
            return EncryptionService.DecryptData(value);
        }

        /// <summary>
        /// Encript a string
        /// </summary>
        /// <param name="sValue">Unencrypted String</param>
        /// <returns>a Default encryption method</returns>
        public static string EncryptString(string sValue)
        {
            // CRYPT_4 is used. The result is "CRYPT.4:" followed by Base64 of the AES ciphertext
            // of the header plus the UTF-8 text.
            return EncryptionService.EncryptData(sValue);
        }

        /// <summary>
        /// Encript a byte[]
        /// </summary>
        /// <param name="value">Unencrypted value</param>
        /// <returns>Encrypted value a Default encryption method</returns>
        public static byte[] EncryptBytes(byte[] value)
        {
            // The output is the UTF-8 bytes of "CRYPT.4:" followed by raw ciphertext, not Base64.
            return EncryptionService.EncryptData(value);
        }

        /// <summary>
        /// Encrypt a String with especific type.
        /// </summary>
        /// <param name="sValue">The string to encrypt</param>
        /// <param name="_crypType">Encryption Type</param>
        /// <returns>String encrypt</returns>
        public static string EncryptString(string sValue, ECryptType _crypType)
        {
            // CRYPT_1 and CRYPT_3 throw NotSupportedException here, and CRYPT_2 returns a one-way
            // hash. NONE gets no algorithm from the factory, so the call ends in a
            // NullReferenceException.
            return EncryptionService.EncryptData(sValue, _crypType);
        }

        /// <summary>
        /// Check if a string is encrypted
        /// </summary>
        /// <param name="sValue">string to check</param>
        /// <returns>Returns a bool indicating whether the string is encrypted or not</returns>
        public static bool IsEncrypted(string sValue)
        {
            // True only for text that starts with "CRYPT", is longer than seven characters, and
            // whose first seven characters name a member, such as "CRYPT.4:x". The character after
            // them is not checked.
            return EncryptionService.IsEncrypted(sValue);
        }

        /// <summary>
        /// Check if a byte[] is encrypted
        /// </summary>
        /// <param name="data">byte[] to check</param>
        /// <returns>Returns a bool indicating whether the byte[] is encrypted or not</returns>
        public static bool IsEncrypted(byte[] data)
        {
            // Null returns false. Otherwise at most the first 16 bytes are decoded as UTF-8 and
            // tested like a string.
            return EncryptionService.IsEncrypted(data);
        }

        /// <summary>
        /// Generates a random password between a range
        /// </summary>
        /// <param name="iMinLength">Min lenght</param>
        /// <param name="iMaxLength">Max lenthg</param>
        /// <returns>A new random password</returns>
        public static string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            // The length runs from iMinLength to iMaxLength - 1, and the characters are ASCII
            // letters and digits. An iMinLength above iMaxLength throws
            // ArgumentOutOfRangeException.
            return EncryptionService.GenerateRandomPassword(iMinLength, iMaxLength);
        }

        /// <summary>
        /// Get encrypt type used by prefix from string
        /// </summary>
        /// <param name="sValue">Input value </param>
        /// <returns>Encrypt type</returns>
        public static ECryptType GetEncryptionPrefix(string sValue)
        {
            // Returns NONE instead of throwing for null, empty or unrecognised input.
            return EncryptionService.GetEncryptionPrefix(sValue);
        }

        /// <summary>
        /// Get encrypt type used by prefix from byte[]
        /// </summary>
        /// <param name="data">Input value </param>
        /// <returns>Encrypt type</returns>
        public static ECryptType GetEncryptionPrefix(byte[] data)
        {
            // Null returns NONE. Otherwise the first 16 bytes at most are decoded as UTF-8 and
            // checked like a string.
            return EncryptionService.GetEncryptionPrefix(data);
        }
    }
}
