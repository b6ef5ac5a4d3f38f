/*
 * Detects whether a string or byte array carries an encryption marker and which ECryptType it
 * names. It also supplies the UTF-8 encoding that the symmetric encryptors use and builds random
 * alphanumeric passwords from SecureRandomCRYPT. Byte-array detection decodes only a leading slice
 * and reuses the string parser.
 */
using PrireNor.Commons.CryptographyServices;
using Prirenor.Injection.Attributes;
using System;
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.Commons.Encrypt
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class EncryptUtil : IEncryptUtil
    {
        /// <summary>
        /// Separates the type name from the payload. The text before the marker, with dots turned
        /// into underscores, must parse as an ECryptType member name.
        /// </summary>
        private const string PRIRENOR_PREFIX = ".PRIRENOR:";

        #region Metodos publicos

        public bool IsEncrypted(string sValue)
        {
            if (GetEncryptionPrefix(sValue) != ECryptType.NONE)
            {
                return true;
            }
            return false;
        }

        public bool IsEncrypted(byte[] data)
        {
            return GetEncryptionPrefix(data) != ECryptType.NONE;
        }

        public string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            var iNewLength = SecureRandomCRYPT.Next(iMinLength, iMaxLength);
            var arrAux = new char[iNewLength];

            for (var i = 0; i < iNewLength; i++)
            {
                // Next(100) < 10 picks the digit branch; every other draw produces a letter.
                if (SecureRandomCRYPT.Next(100) < 10)
                {
                    arrAux[i] = (char)SecureRandomCRYPT.Next(48, 58);
                }
                else
                {
                    var bUseCapital = SecureRandomCRYPT.Next(100) > 50;
                    // Adding 32 moves an uppercase code to its lowercase counterpart, so 65 ('A')
                    // becomes 97 ('a').
                    arrAux[i] = (char)(SecureRandomCRYPT.Next(65, 91) + (bUseCapital ? 32 : 0));
                }
            }
            return new string(arrAux);
        }

        public ECryptType GetEncryptionPrefix(string sValue)
        {
            // IndexOf > 0 requires at least one character before the marker, so input that starts
            // with the marker yields NONE.
            if (!string.IsNullOrEmpty(sValue) && sValue.IndexOf(PRIRENOR_PREFIX) > 0)
            {
                // The length keeps the marker minus its final colon. For example,
                // "CRYPT_4.PRIRENOR:abc" gives "CRYPT_4.PRIRENOR", and the Replace below turns
                // that into "CRYPT_4_PRIRENOR".
                var sPrefix = sValue.Substring(0, sValue.IndexOf(PRIRENOR_PREFIX) + PRIRENOR_PREFIX.Length - 1);
                if (sPrefix.Length > 0)
                {
                    try
                    {
                        // Enum.Parse throws on a name it does not know, and the catch maps that to
                        // NONE rather than failing.
                        return (ECryptType)Enum.Parse(typeof(ECryptType), sPrefix.Replace(".", "_"));
                    }
                    catch
                    {
                        return ECryptType.NONE;
                    }
                }
            }
            return ECryptType.NONE;
        }

        public ECryptType GetEncryptionPrefix(byte[] data)
        {
            var encoding = GetEncoding();
            // Only the first N bytes are decoded, where N is the length of CRYPT_1's description.
            // A marker that ends later than that is cut off and reads as NONE.
            var sData = encoding.GetString(data, 0, Math.Min(data.Length, ECryptType.CRYPT_1_PRIRENOR.GetDescription().Length));
            return GetEncryptionPrefix(sData);
        }

        public UTF8Encoding GetEncoding()
        {
            return new UTF8Encoding();
        }

        #endregion Metodos publicos
    }
}
