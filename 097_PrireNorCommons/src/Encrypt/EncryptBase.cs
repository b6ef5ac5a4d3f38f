/*
 * Abstract base for the encryptors that the factory builds. Each subclass implements encrypt and
 * decrypt for both strings and byte arrays, and shares the injected utility for prefix and
 * encoding work.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.Encrypt
{
    public abstract class EncryptBase : IEncryptBase
    {
        protected readonly IEncryptUtil _encryptUtil;

        public abstract string EncryptData(string data);

        public abstract string DecryptData(string data);

        public abstract byte[] EncryptData(byte[] data);

        public abstract byte[] DecryptData(byte[] data);

        protected EncryptBase(IEncryptUtil encryptUtil)
        {
            _encryptUtil = encryptUtil;
        }
    }
}
