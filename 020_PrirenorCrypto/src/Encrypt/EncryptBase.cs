/*
 * Common base of every algorithm the factory returns. It offers string and byte-array encrypt and
 * decrypt, and shares one EncryptUtil for encoding and prefix helpers.
 */
namespace Prirenor.Crypto.Encrypt
{
    public abstract class EncryptBase
    {
        protected readonly EncryptUtil _encryptUtil;

        public abstract string EncryptData(string data);

        public abstract string DecryptData(string data);

        public abstract byte[] EncryptData(byte[] data);

        public abstract byte[] DecryptData(byte[] data);

        protected EncryptBase(EncryptUtil encryptUtil)
        {
            _encryptUtil = encryptUtil;
        }
    }
}
