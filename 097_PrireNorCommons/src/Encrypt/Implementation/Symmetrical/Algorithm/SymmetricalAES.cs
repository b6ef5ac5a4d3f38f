/*
 * AES variant of the symmetric encryptor. It supplies an AesManaged instance, the CRYPT_4
 * description as its output prefix, and the rules that cut the 20-byte key hash into a 32-byte key
 * and a 16-byte IV. All four public methods forward to SymmetricalBase.
 */
using PrireNor.Commons.CryptographyServices;
using System;
using System.Security.Cryptography;

namespace PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm
{
    public class SymmetricalAES : SymmetricalBase
    {
        protected override SymmetricAlgorithm SymmetricAlgorithm
        {
            get
            {
                // Returns a new instance on every read. The base reads this property once per
                // encrypt or decrypt.
                return new AesManaged();
            }
        }

        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_4_PRIRENOR.GetDescription();
            }
        }

        public SymmetricalAES(IEncryptUtil encryptUtil)
            :base(encryptUtil) { }
        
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

        /// <summary>
        /// The 32-byte key is hash bytes 0–19 followed by hash bytes 0–11 again, so key[20] =
        /// hash[0] and key[31] = hash[11]. A hash shorter than 20 bytes throws inside the try, and
        /// the method returns null, which the base turns into an exception.
        /// </summary>
        protected override byte[] InitKey1(byte[] bpHash)
        {
            try
            {
                var bpResult = new byte[32];

                for (var i = 0; i < 20; i++)
                {
                    bpResult[i] = bpHash[i];
                }

                for (var i = 0; i < 12; i++)
                {
                    bpResult[i + 20] = bpHash[i];
                }

                return bpResult;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The IV is the first 16 hash bytes, and the loop direction does not change the result. As
        /// with InitKey1, a short hash gives null.
        /// </summary>
        protected override byte[] InitKey2(byte[] bpHash)
        {
            try
            {
                var bpResult = new byte[16];

                for (var i = 15; i >= 0; i--)
                {
                    bpResult[i] = bpHash[i];
                }

                return bpResult;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
