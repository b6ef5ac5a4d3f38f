/*
 * Static entry point that holds one EncryptUtil. Decryption reads the value's prefix to choose the
 * algorithm, and encryption refuses any value that already carries a recognised prefix. Every call
 * builds a new EncryptFactory and algorithm object, and values without a prefix leave decryption
 * unchanged.
 */
namespace Prirenor.Crypto.Encrypt
{
    public static class EncryptionService
    {
        private static EncryptUtil _encryptUtil = new EncryptUtil();

        public static string DecryptData(string data)
        {
            if (IsEncrypted(data))
            {
                ECryptType type = GetEncryptionPrefix(data);
                // Values written as "CRYPT.n.PRIRENOR:..." are rewritten to "CRYPT.n:...", because
                // the algorithm strips exactly as many characters as its own description has.
                data = PurgeEncryptedValue(data);
                return GetAlgorithmEncryption(type).DecryptData(data);
            }
            return data;
        }

        public static byte[] DecryptData(byte[] data)
        {
            if (IsEncrypted(data))
            {
                // Byte arrays get no prefix rewriting. The algorithm strips exactly the bytes of
                // its own description.
                return GetAlgorithmEncryption(GetEncryptionPrefix(data)).DecryptData(data);
            }
            return data;
        }

        /// <summary>
        /// CRYPT_4 is the default. A value that already starts with a known prefix is returned as
        /// it is, so encrypting twice does not nest.
        /// </summary>
        public static string EncryptData(string data, ECryptType cryptType = ECryptType.CRYPT_4)
        {
            if (GetEncryptionPrefix(data) == ECryptType.NONE)
            {
                return GetAlgorithmEncryption(cryptType).EncryptData(data);
            }
            return data;
        }

        public static byte[] EncryptData(byte[] data, ECryptType cryptType = ECryptType.CRYPT_4)
        {
            if (GetEncryptionPrefix(data) == ECryptType.NONE)
            {
                return GetAlgorithmEncryption(cryptType).EncryptData(data);
            }
            return data;
        }

        public static string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            return _encryptUtil.GenerateRandomPassword(iMinLength, iMaxLength);
        }

        public static ECryptType GetEncryptionPrefix(string data)
        {
            return _encryptUtil.GetEncryptionPrefix(data);
        }

        public static ECryptType GetEncryptionPrefix(byte[] data)
        {
            return _encryptUtil.GetEncryptionPrefix(data);
        }

        public static bool IsEncrypted(string data)
        {
            return _encryptUtil.IsEncrypted(data);
        }

        public static bool IsEncrypted(byte[] data)
        {
            return _encryptUtil.IsEncrypted(data);
        }

        private static EncryptBase GetAlgorithmEncryption(ECryptType cryptType)
        {
            EncryptFactory encryptFactory = new EncryptFactory(cryptType, _encryptUtil);
            return encryptFactory.GetAlgorithmEncryption();
        }

        private static string PurgeEncryptedValue(string encryptedValue)
        {
            if (encryptedValue.StartsWith("CRYPT.1.PRIRENOR:") || encryptedValue.StartsWith("CRYPT.2.PRIRENOR:") || encryptedValue.StartsWith("CRYPT.3.PRIRENOR:") || encryptedValue.StartsWith("CRYPT.4.PRIRENOR:"))
            {
                return encryptedValue.Replace(".PRIRENOR:", ":");
            }
            return encryptedValue;
        }
    }
}
