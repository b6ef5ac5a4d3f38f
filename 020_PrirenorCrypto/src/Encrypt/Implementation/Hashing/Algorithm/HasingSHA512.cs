/*
 * One-way SHA-512 for CRYPT_2. Encryption hashes the UTF-8 bytes of the text and returns the
 * prefix followed by the hash in hex. Decryption returns its input unchanged because a hash cannot
 * be reversed, and the byte-array form goes through the string form.
 */
using System.Security.Cryptography;
using System.Text;

namespace Prirenor.Crypto.Encrypt.Implementation.Hashing.Algorithm
{
    public class HasingSHA512 : HasingBase
    {
        public HasingSHA512(EncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }
        protected override string Prefix
        {
            get { return ECryptType.CRYPT_2.GetDescription(); }
        }

        public override string DecryptData(string data)
        {
            return data;
        }

        public override byte[] DecryptData(byte[] data)
        {
            return data;
        }

        public override string EncryptData(string data)
        {
            // Create a SHA512   
            using (SHA512Cng shaM = new SHA512Cng())
            {
                byte[] hash = shaM.ComputeHash(_encryptUtil.GetEncoding().GetBytes(data));

                StringBuilder sb = new StringBuilder(hash.Length);
                for (int i = 0; i < hash.Length; i++)
                {
                    // "X2" writes each byte as two uppercase hex digits, so the 64-byte hash
                    // yields 128 characters after the eight-character prefix "CRYPT.2:".
                    sb.Append(hash[i].ToString("X2"));
                }

                return string.Format("{0}{1}", Prefix, sb);
            }
        }

        public override byte[] EncryptData(byte[] data)
        {
            // The bytes are read as UTF-8 text and hashed through the string overload. The result
            // is the UTF-8 bytes of "CRYPT.2:" plus 128 hex digits.
            var hashValue = EncryptData(_encryptUtil.GetEncoding().GetString(data));
            return _encryptUtil.GetEncoding().GetBytes(hashValue);
        }
    }
}
