/*
 * DES variant for CRYPT_1 that can only decrypt values prefixed "CRYPT.1:", since both encrypt
 * methods throw NotSupportedException. Key and IV are cut from the 20-byte SHA-1 hash supplied by
 * SymmetricalBase, and a new DESCryptoServiceProvider serves each transform.
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.Crypto.Encrypt.Implementation.Symmetrical.Algorithm
{
    public class SymmetricalDES : SymmetricalBase
    {
        public SymmetricalDES(EncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }

        protected override SymmetricAlgorithm SymmetricAlgorithm
        {
            get
            {
                return new DESCryptoServiceProvider();
            }
        }

        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_1.GetDescription();
            }
        }

        public override string DecryptData(string data)
        {
            return DecryptDataSymmetric(data);
        }

        public override byte[] DecryptData(byte[] data)
        {
            return DecryptDataSymmetric(data);
        }

        public override string EncryptData(string data)
        {
            throw new NotSupportedException();
        }

        public override byte[] EncryptData(byte[] data)
        {
            throw new NotSupportedException();
        }

        protected override byte[] InitKey1(byte[] bpHash)
        {
            try
            {
                // DES takes an 8-byte key, which comes from hash bytes 0 to 7.
                byte[] key = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    key[i] = bpHash[i];
                }
                return key;
            }
            catch (Exception)
            {
                // A hash too short for these indexes yields null, which the base class turns into
                // its key-generation error.
                return null;
            }
        }

        protected override byte[] InitKey2(byte[] bpHash)
        {
            try
            {
                byte[] iv = new byte[8];
                // The IV is hash bytes 8 to 15, so key and IV do not overlap. For example, hash
                // byte 8 becomes iv[0].
                for (int i = 8; i < 16; i++)
                {
                    iv[i - 8] = bpHash[i];
                }
                return iv;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
