/*
 * Decides from the input's prefix whether and how to act. Decryption picks the implementation
 * named by the prefix and returns unprefixed input as it is. Encryption encrypts unprefixed data,
 * re-encrypts CRYPT_5 data with the requested type, and leaves any other prefixed data alone.
 * Algorithm instances come from the factory on each call; prefix reading, encrypted checks and
 * password generation pass straight to IEncryptUtil.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.Encrypt
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class EncryptionService : IEncryptionService
    {
        private readonly IEncryptUtil _encryptUtil;
        private readonly IEncryptFactory _encryptFactory;

        public EncryptionService(IEncryptUtil encryptUtil, IEncryptFactory encryptFactory)
        {
            _encryptUtil = encryptUtil;
            _encryptFactory = encryptFactory;
        }

        public string DecryptData(string data)
        {
            // Input without a recognised prefix is returned as passed. The chosen implementation
            // receives the whole string, prefix included, and strips the prefix itself.
            if (IsEncrypted(data))
            {
                var cryptType = GetEncryptionPrefix(data);
                return _encryptFactory.GetInstance(cryptType).DecryptData(data);
            }
            return data;
        }

        public byte[] DecryptData(byte[] data)
        {
            // Same rule as the string overload: a prefix that reads as NONE returns the same array
            // unchanged.
            if (IsEncrypted(data))
            {
                var cryptType = GetEncryptionPrefix(data);
                return _encryptFactory.GetInstance(cryptType).DecryptData(data);
            }

            return data;
        }

        /// <summary>
        /// There are three outcomes. Unprefixed data is encrypted with cryptType, CRYPT_4 by
        /// default. CRYPT_5 data is decrypted and then encrypted with cryptType, even when
        /// cryptType is CRYPT_5 again. Data with any other prefix is returned unchanged, even if
        /// its type differs from cryptType.
        /// </summary>
        public string EncryptData(string data, ECryptType cryptType = ECryptType.CRYPT_4_PRIRENOR)
        {
            if (GetEncryptionPrefix(data) == ECryptType.NONE)
            {
                return _encryptFactory.GetInstance(cryptType).EncryptData(data);
            }
            else if (GetEncryptionPrefix(data) == ECryptType.CRYPT_5_PRIRENOR)
            {
                // In case you try to encrypt a encrypted data using a new algorithm
                // is necesary decrypt and encrypt it with the new algorithm.
                var dencryptData =_encryptFactory.GetInstance(ECryptType.CRYPT_5_PRIRENOR).DecryptData(data);
                return _encryptFactory.GetInstance(cryptType).EncryptData(dencryptData);
            }
            return data;
        }

        public byte[] EncryptData(byte[] data, ECryptType cryptType = ECryptType.CRYPT_4_PRIRENOR)
        {
            // Mirrors the string overload, with prefix detection reading only the leading bytes.
            if (GetEncryptionPrefix(data) == ECryptType.NONE)
            {
                return _encryptFactory.GetInstance(cryptType).EncryptData(data);
            }
            else if (GetEncryptionPrefix(data) == ECryptType.CRYPT_5_PRIRENOR)
            {
                // In case you try to encrypt a encrypted data using a new algorithm
                // is necesary decrypt and encrypt it with the new algorithm.
                var dencryptData = _encryptFactory.GetInstance(ECryptType.CRYPT_5_PRIRENOR).DecryptData(data);
                return _encryptFactory.GetInstance(cryptType).EncryptData(dencryptData);
            }
            return data;
        }

        public string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            return _encryptUtil.GenerateRandomPassword(iMinLength, iMaxLength);
        }

        /// <summary>
        /// This and the remaining members pass straight to IEncryptUtil and add no logic of their
        /// own.
        /// </summary>
        public ECryptType GetEncryptionPrefix(string data)
        {
            return _encryptUtil.GetEncryptionPrefix(data);
        }

        public ECryptType GetEncryptionPrefix(byte[] data)
        {
            return _encryptUtil.GetEncryptionPrefix(data);
        }

        public bool IsEncrypted(string data)
        {
            return _encryptUtil.IsEncrypted(data);
        }

        public bool IsEncrypted(byte[] data)
        {
            return _encryptUtil.IsEncrypted(data);
        }
    }
}
