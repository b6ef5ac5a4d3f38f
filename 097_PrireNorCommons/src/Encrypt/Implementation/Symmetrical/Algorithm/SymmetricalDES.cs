/*
 * Encrypts and decrypts with DES through the SymmetricalBase helpers, marking output with the
 * CRYPT_1_PRIRENOR prefix. The four public overloads only forward to EncryptDataSymmetric and
 * DecryptDataSymmetric. This class supplies the algorithm instance and, through InitKey1 and
 * InitKey2, cuts the key and IV out of a seed hash.
 */
namespace PrireNor.Commons.Encrypt.Implementation.Symmetrical.Algorithm
{
    using System;
    using System.Security.Cryptography;
    using PrireNor.Commons.CryptographyServices;
    /// <summary>
    /// Encriptacion DES
    /// </summary>
    public class SymmetricalDES : SymmetricalBase
    {
        #region Properties
        /// <summary>
        /// Obtiene un instancia del algoritmo de encripcion
        /// </summary>
        protected override SymmetricAlgorithm SymmetricAlgorithm
        {
            get
            {
                // A new provider is returned on each access, so this property shares no state
                // between operations.
                return new DESCryptoServiceProvider();
            }
        }

        /// <summary>
        /// Obtiene la cadena que antecede al texto encriptado
        /// </summary>
        protected override string Prefix
        {
            get
            {
                return ECryptType.CRYPT_1_PRIRENOR.GetDescription();
            }
        }

        #endregion Properties
        
        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public SymmetricalDES(IEncryptUtil encryptUtil)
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
            
            return this.DecryptDataSymmetric(data);
        }

        /// <summary>
        /// Desencripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes desencriptar</param>
        /// <returns>Arreglo de bytes desencriptados</returns>
        public override byte[] DecryptData(byte[] data)
        {
            
            return this.DecryptDataSymmetric(data);
        }

        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Cadena a encriptar</param>
        /// <returns>Cadena encriptada</returns>
        public override string EncryptData(string data)
        {
            
            return this.EncryptDataSymmetric(data);
        }

        /// <summary>
        /// Encripta datos con algoritmo especifico
        /// </summary>
        /// <param name="data">Arreglo de bytes a encriptar</param>
        /// <returns>Arreglo de bytes encriptados</returns>
        public override byte[] EncryptData(byte[] data)
        {
            
            return this.EncryptDataSymmetric(data);
        }

        /// <summary>
        /// Genera la llave de la clave para encripar datos
        /// </summary>
        /// <param name="bpHash">Bytes de la semilla de la llave</param>
        /// <returns>Bytes de la llave</returns>        
        protected override byte[] InitKey1(byte[] bpHash) 
        {
            try
            {
                // DES uses an 8-byte key, taken from bytes 0 to 7 of the seed hash. For a 20-byte
                // hash, the key is bytes 0-7, the IV is bytes 8-15 and bytes 16-19 go unused.
                byte[] key = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    key[i] = bpHash[i];
                }
                return key;
            }
            catch (Exception)
            {
                
                // A hash shorter than 8 bytes makes the loop index out of range, and the catch
                // turns that into a null key.
                return null;
            }
        }

        /// <summary>
        /// Genera la llave del vector de inicialización para encripar datos
        /// </summary>
        /// <param name="bpHash">Bytes de la semilla de la llave</param>
        /// <returns>Bytes de la llave</returns>        
        protected override byte[] InitKey2(byte[] bpHash)
        {
            try
            {
                // The 8-byte IV, matching the DES block size, comes from bytes 8 to 15, so the
                // seed must hold at least 16 bytes and the IV never overlaps the key.
                byte[] iv = new byte[8];
                for (int i = 8; i < 16; i++)
                {
                    iv[i - 8] = bpHash[i];
                }
                return iv;
            }
            catch (Exception)
            {
                
                // With fewer than 16 bytes the copy fails part way, and null is returned instead
                // of a partial IV.
                return null;
            }
        }

        #endregion Methods
    }
}
