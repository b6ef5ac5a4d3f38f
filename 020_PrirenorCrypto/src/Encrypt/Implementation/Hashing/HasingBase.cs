/*
 * Base for hash algorithms, which adds the prefix each one writes before its hex digest.
 */
namespace Prirenor.Crypto.Encrypt.Implementation.Hashing
{
    public abstract class HasingBase : EncryptBase
    {
        protected abstract string Prefix { get; }

        protected HasingBase(EncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }
    }
}
