/*
 * AES variant of the symmetric scheme for CRYPT_4, the default in EncryptionService. It returns a
 * new AesManaged on each use and the "CRYPT.4:" prefix. It cuts the key and IV from the 20-byte
 * SHA-1 hash that SymmetricalBase computes from its key text.
 */
using System;
using System.Security.Cryptography;

namespace Prirenor.Crypto.Encrypt.Implementation.Symmetrical.Algorithm
{
    public class SymmetricalAES : SymmetricalBase
    {
        public SymmetricalAES(EncryptUtil encryptUtil) : base(encryptUtil)
        {
        }

        protected override SymmetricAlgorithm SymmetricAlgorithm
        {
            get
            {
                return new AesManaged();
            }
        }

        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_4.GetDescription();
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
            return EncryptDataSymmetric(data);
        }

        public override byte[] EncryptData(byte[] data)
        {
            return EncryptDataSymmetric(data);
        }

        protected override byte[] InitKey1(byte[] bpHash)
        {
            try
            {
                // A 32-byte AES key needs more than the 20 hash bytes. Bytes 0 to 19 are copied
                // first, and then bytes 0 to 11 are repeated into positions 20 to 31.
                byte[] key = new byte[32];
                for (int i = 0; i < 20; i++)
                {
                    key[i] = bpHash[i];
                }

                for (int i = 0; i < 12; i++)
                {
                    key[i + 20] = bpHash[i];
                }

                return key;
            }
            catch (Exception)
            {
                // An index past the end of a short hash lands here as null, which SymmetricalBase
                // reports as a key-generation failure.
                return null;
            }
        }

        protected override byte[] InitKey2(byte[] bpHash)
        {
            try
            {
                byte[] iv = new byte[16];

                // The IV is hash bytes 0 to 15 in their original order. Filling from the end
                // produces the same result as filling from the start.
                for (int i = 15; i >= 0; i--)
                {
                    iv[i] = bpHash[i];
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
