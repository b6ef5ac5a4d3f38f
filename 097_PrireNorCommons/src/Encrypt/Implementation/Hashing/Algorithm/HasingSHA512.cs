/*
 * Produces a one-way SHA-512 digest of text, written as uppercase hex after a prefix from
 * ECryptType.CRYPT_2_PRIRENOR. A hash cannot be reversed, so both decrypt overloads return their
 * input unchanged.
 */
using PrireNor.Commons.CryptographyServices;
using System.Security.Cryptography;


namespace PrireNor.Commons.Encrypt.Implementation.Hashing.Algorithm
{
    public class HasingSHA512 : HasingBase
    {
        #region Properties
        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_2_PRIRENOR.GetDescription();
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public HasingSHA512(IEncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }

        /// <summary>
        /// Desencripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Cadena a desencriptar</param>
        /// <returns>Cadena desencriptada</returns>
        public override string DecryptData(string data)
        {
            return data;
        }

        /// <summary>
        /// Desencripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes desencriptar</param>
        /// <returns>Arreglo de bytes desencriptados</returns>
        public override byte[] DecryptData(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Cadena a encriptar</param>
        /// <returns>Cadena encriptada</returns>
        public override string EncryptData(string data)
        {

            var sha1 = new SHA512Cng();
            // The text is encoded with the encoding supplied by _encryptUtil, so the same input
            // hashes differently under a different encoding.
            var sourceBytes = _encryptUtil.GetEncoding().GetBytes(data);
            var encryptedBytes = sha1.ComputeHash(sourceBytes);
            var stringBuilder = new System.Text.StringBuilder(encryptedBytes.Length);
            for (int i = 0; i < encryptedBytes.Length; i++)
            {
                // SHA-512 yields 64 bytes, each written as two uppercase hex digits, so the result
                // is always the prefix followed by 128 characters. For example, the byte 0x0A
                // becomes 0A.
                stringBuilder.Append(encryptedBytes[i].ToString("X2"));
            }
            return string.Format("{0}{1}",
                            Prefix,
                            stringBuilder);
        }

        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes a encriptar</param>
        /// <returns>Arreglo de bytes encriptados</returns>
        public override byte[] EncryptData(byte[] data)
        {
            // The bytes are decoded to text and hashed as a string, and the prefixed hex result is
            // encoded back. The output holds the prefix and 128 hex characters in that encoding,
            // not the raw 64 digest bytes.
            return _encryptUtil.GetEncoding().GetBytes(EncryptData(_encryptUtil.GetEncoding().GetString(data)));
        }

        #endregion Methods
    }
}
