using PrireNor.Commons.CryptographyServices;
using PrireNor.Commons.Encrypt;
using PrireNor.Commons.Encrypt.Implementation.Hashing.Algorithm;
using PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm;

namespace PrireNor.Commons
{
    /// <summary>
    /// The unprefixed form of the CRYPT.1 (symmetric) and CRYPT.2 (hash) algorithms that
    /// UtilCommon's Encrypt/DecryptString use: those callers add and strip the type prefix
    /// themselves, so this class hands back the algorithms' output without it.
    /// </summary>
    public class Cryptography
    {
        private static readonly string Crypt1Prefix = ECryptType.CRYPT_1_PRIRENOR.GetDescription();
        private static readonly string Crypt2Prefix = ECryptType.CRYPT_2_PRIRENOR.GetDescription();

        private readonly IEncryptUtil _encryptUtil = new EncryptUtil();

        /// <summary>
        /// The algorithm's key is its own; the key given is not used.
        /// </summary>
        public string EncryptData(string key, string data)
        {
            return new SymmetricalDES(_encryptUtil).EncryptData(data).Substring(Crypt1Prefix.Length);
        }

        public string DecryptData(string key, string data)
        {
            return new SymmetricalDES(_encryptUtil).DecryptData(Crypt1Prefix + data);
        }

        public string Hash2EncryptData(string data)
        {
            return new HasingSHA512(_encryptUtil).EncryptData(data).Substring(Crypt2Prefix.Length);
        }
    }
}
