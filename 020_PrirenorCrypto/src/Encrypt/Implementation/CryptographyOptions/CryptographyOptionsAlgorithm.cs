/*
 * Algorithm selected for CRYPT_3. All four of its operations throw NotSupportedException, so
 * encrypting with this type, or decrypting a value prefixed "CRYPT.3:", ends in that exception.
 */
using System;

namespace Prirenor.Crypto.Encrypt.Implementation.CryptographyOptions
{
    public class CryptographyOptionsAlgorithm : EncryptBase
    {
        public CryptographyOptionsAlgorithm(EncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }

        public override string DecryptData(string data)
        {
            throw new NotSupportedException();
        }

        public override byte[] DecryptData(byte[] data)
        {
            throw new NotSupportedException();
        }

        public override string EncryptData(string data)
        {
            throw new NotSupportedException();
        }

        public override byte[] EncryptData(byte[] data)
        {
            throw new NotSupportedException();
        }
    }
}
