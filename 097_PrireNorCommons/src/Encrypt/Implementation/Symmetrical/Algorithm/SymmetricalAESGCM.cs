/*
 * Encrypts and decrypts with AES in GCM mode through BouncyCastle, using a 32-byte key derived
 * from the workspace id that the catalog service returns. Each encryption draws a fresh 16-byte
 * IV. The output packs the IV length, tag length, IV and ciphertext with its tag into one Base64
 * string behind the CRYPT_5_PRIRENOR prefix. Decryption unpacks that layout and verifies the tag.
 * The key is fetched lazily on the first encrypt or decrypt and reused for the life of the
 * instance.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using PrireNor.Commons.CryptographyServices;
using Prirenor.Catalog.Interfaces;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm
{
    /// <summary>
    /// Encriptacion AESGCM
    /// </summary>
    public class SymmetricalAESGCM : SymmetricalBase
    {
        #region Constants
        protected const string ALGORITHM = "AES";
        protected const byte AES_IV_SIZE = 16; // 128 bits IV size
        protected const byte GCM_TAG_SIZE = 16; // 128 bits tag size
        protected const string CIPHER_MODE = "GCM";
        protected const string PADDING= "NoPadding";
        protected const byte MAX_LENGTH_KEY = 32;
        /// <summary>
        /// The query text sent to the catalog client to list workspaces; GetKey takes the first
        /// result.
        /// </summary>
        protected const string JSON_QUERY_WORKSPACE = "{\"select\":[{\"type\": \"Workspace\"}]}";
        #endregion

        #region Properties
        /// <summary>
        /// Obtiene la cadena que antecede al texto encriptado
        /// </summary>
        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_5_PRIRENOR.GetDescription();
            }
        }
        /// <summary>
        /// Obtiene un instancia del algoritmo de encripcion
        /// </summary>
        protected override SymmetricAlgorithm SymmetricAlgorithm
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        #endregion Properties

        #region Members
        private readonly ICatalogQLClientServices _catalogClient;
        private readonly string _algorithm;
        /// <summary>
        /// Lazy, so constructing the class makes no catalog call. The first encryption or
        /// decryption runs the query, later calls reuse the bytes, and with the default Lazy mode
        /// concurrent first calls run GetKey only once.
        /// </summary>
        private readonly Lazy<byte[]> _lazyKey;
        #endregion Members

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public SymmetricalAESGCM(IEncryptUtil encryptUtil, ICatalogQLClientServices catalogClient)
            : base(encryptUtil)
        {
            _catalogClient = catalogClient;
            // Yields AES/GCM/NoPadding, the cipher name that CipherUtilities.GetCipher resolves.
            // GCM needs no padding because it works as a stream mode.
            _algorithm = $"{ALGORITHM}/{CIPHER_MODE}/{PADDING}";
            _lazyKey = new Lazy<byte[]>(() => GetKey());
        }
        /// <summary>
        /// Desencripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Cadena a desencriptar</param>
        /// <returns>Cadena desencriptada</returns>
        public override string DecryptData(string data)
        {
            return InternalDecrypt(data);
        }
        /// <summary>
        /// Desencripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes desencriptar</param>
        /// <returns>Arreglo de bytes desencriptados</returns>
        public override byte[] DecryptData(byte[] data)
        {
            // The bytes are read as the UTF-8 text of a prefixed Base64 string, which is the form
            // EncryptData(byte[]) produces.
            string value = Encoding.UTF8.GetString(data);
            return InternalDecryptBytes(value);
        }
        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Cadena a encriptar</param>
        /// <returns>Cadena encriptada</returns>
        public override string EncryptData(string data)
        {
            return InternalEncrypt(Encoding.UTF8.GetBytes(data));
        }
        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes a encriptar</param>
        /// <returns>Arreglo de bytes encriptados</returns>
        public override byte[] EncryptData(byte[] data)
        {
            string value = InternalEncrypt(data);
            return Encoding.UTF8.GetBytes(value);
        }
        private ICipherParameters CreateKeyParameters(byte[] key, byte[] iv, int macSize)
        {
            // macSize is in bits; callers pass GCM_TAG_SIZE * 8, a 128-bit tag.
            return new AeadParameters(new KeyParameter(key), macSize, iv);
        }
        private string PackCipherData(byte[] encryptedBytes, byte[] iv)
        {
            // The layout is [IV size][tag size][IV][ciphertext with tag]. Encrypting 5 bytes gives
            // 21 bytes from DoFinal (5 plus the 16-byte tag), so the buffer holds 2 + 16 + 21 = 39
            // bytes, which Base64 turns into 52 characters after the prefix.
            int totalLength = encryptedBytes.Length + iv.Length + sizeof(byte) + sizeof(byte);
            int indexArr = 0;
            byte[] resultBytes = new byte[totalLength];
            resultBytes[indexArr] = AES_IV_SIZE; indexArr++;
            resultBytes[indexArr] = GCM_TAG_SIZE; indexArr++;
            Array.Copy(iv, 0, resultBytes, indexArr, iv.Length);
            indexArr += iv.Length;
            Array.Copy(encryptedBytes, 0, resultBytes, indexArr, encryptedBytes.Length);
            return Prefix + Convert.ToBase64String(resultBytes);

        }
        private Tuple<byte[], byte[], byte> UnpackCipherData(string cipherText)
        {
            int indexArr = 0;
            // The prefix is skipped by its length without checking its text. The IV length comes
            // from the first byte, so a payload whose first byte exceeds the remaining bytes makes
            // Array.Copy throw.
            byte[] encryptBytes = Convert.FromBase64String(cipherText.Substring(Prefix.Length));
            byte ivSizeBytes = encryptBytes[indexArr]; indexArr++;
            byte tagSize = encryptBytes[indexArr]; indexArr++;
            byte[] ivBytes = new byte[ivSizeBytes];
            Array.Copy(encryptBytes, indexArr, ivBytes, 0, ivSizeBytes);
            indexArr += ivSizeBytes;
            int bytesLength = encryptBytes.Length - indexArr;
            byte[] data = new byte[bytesLength];
            Array.Copy(encryptBytes, indexArr, data, 0, data.Length);
            return new Tuple<byte[], byte[], byte>(data, ivBytes, tagSize);
        }
        private string InternalEncrypt(byte[] data)
        {
            SecureRandom secureRandom = new SecureRandom();
            IBufferedCipher cipher = CipherUtilities.GetCipher(_algorithm);
            // A new random IV per call means the same plaintext encrypts to a different string
            // each time. Under GCM, an IV must never be reused with the same key.
            byte[] iv = secureRandom.GenerateSeed(AES_IV_SIZE);
            byte[] key = _lazyKey.Value;
            ICipherParameters parameters = CreateKeyParameters(key, iv, GCM_TAG_SIZE * 8);
            cipher.Init(true, parameters);
            // DoFinal returns the ciphertext with the 16-byte authentication tag appended.
            byte[] resultBytes = cipher.DoFinal(data);
            return PackCipherData(resultBytes, iv);
        }
        private string InternalDecrypt(string data)
        {
            return Encoding.UTF8.GetString(InternalDecryptBytes(data));
        }
        private byte[] InternalDecryptBytes(string data)
        {
            var cipherData = UnpackCipherData(data);
            byte[] key = _lazyKey.Value;
            ICipherParameters parameters = CreateKeyParameters(key, cipherData.Item2, GCM_TAG_SIZE * 8);
            IBufferedCipher cipher = CipherUtilities.GetCipher(_algorithm);
            cipher.Init(false, parameters);
            // DoFinal checks the tag and throws InvalidCipherTextException if the data, IV or key
            // differ from those used to encrypt.
            byte[] sourceBytes = cipher.DoFinal(cipherData.Item1);
            return sourceBytes;
        }
        private byte[] GetKey()
        {
            // Se obtiene el ID del workspace para concatenarlo a la semilla y generar 
            // la llave privada. 32 bytes
            string workspaceId = _catalogClient.Query(JSON_QUERY_WORKSPACE, true).FirstOrDefault().Id.ToString();            
            // Only the first 32 characters of the id are kept and encoded as ASCII, giving 32 key
            // bytes, the AES-256 size. An id shorter than 32 characters makes Substring throw. An
            // empty query result makes FirstOrDefault return null, and the Id access then throws.
            workspaceId = workspaceId.ToString().Substring(0, MAX_LENGTH_KEY);
            return Encoding.ASCII.GetBytes(workspaceId.ToString());
        }

        protected override byte[] InitKey1(byte[] bpHash)
        {
            throw new NotImplementedException();
        }

        protected override byte[] InitKey2(byte[] bpHash)
        {
            throw new NotImplementedException();
        }
        #endregion Methods
    }
}
