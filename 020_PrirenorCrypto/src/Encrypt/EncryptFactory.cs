/*
 * Maps an encryption type to a new algorithm object, each built with the same EncryptUtil.
 * EncryptionService creates a new factory, and so a new algorithm, on every call.
 */
using Prirenor.Crypto.Encrypt.Implementation.CryptographyOptions;
using Prirenor.Crypto.Encrypt.Implementation.Hashing.Algorithm;
using Prirenor.Crypto.Encrypt.Implementation.Symmetrical.Algorithm;

namespace Prirenor.Crypto.Encrypt
{
    public class EncryptFactory
    {
        private readonly ECryptType _type;
        private readonly EncryptUtil _encryptUtil;

        public EncryptFactory(ECryptType type, EncryptUtil encryptUtil)
        {
            _type = type;
            _encryptUtil = encryptUtil;
        }

        public EncryptBase GetAlgorithmEncryption()
        {
            EncryptBase encryption = null;

            // NONE and any unlisted value match no case, so null is returned, and a caller that
            // invokes a method on the result gets a NullReferenceException.
            switch (_type)
            {
                // CRYPT_1 maps to DES, which here can only decrypt. CRYPT_2 maps to a SHA-512
                // hash, and CRYPT_3 maps to an object whose every call throws
                // NotSupportedException.
                case ECryptType.CRYPT_1:
                    encryption = new SymmetricalDES(_encryptUtil);
                    break;
                case ECryptType.CRYPT_2:
                    encryption = new HasingSHA512(_encryptUtil);
                    break;
                case ECryptType.CRYPT_3:
                    encryption = new CryptographyOptionsAlgorithm(_encryptUtil);
                    break;
                case ECryptType.CRYPT_4:
                    encryption = new SymmetricalAES(_encryptUtil);
                    break;
            }

            return encryption;
        }
    }
}
