/*
 * Encrypts and decrypts strings and byte arrays with the SymmetricAlgorithm held by a
 * CryptographySymetricProvider. Encryption sizes the key, generates a random IV and returns the IV
 * followed by the ciphertext; decryption reads the first Block bytes back as the IV. The string
 * forms add a five-digit length prefix and Base64. The four provider-based methods wipe the
 * caller's key in finally blocks, so a KeyInfo serves one call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.Commons.CryptographyServices
{
    
    internal class PrirenorCryptoAlgorithm
    {
        private readonly UTF8Encoding _encoding = new UTF8Encoding();

        
        public string EncryptData(CryptographySymetricProvider algorithm, KeyInfo keyInfo, string strData)
        {         
            PreValidateData(strData);
            
            try
            { 
                // The length is capped at 99999 so the prefix is always five digits, e.g. 42
                // characters gives '00042'; the string DecryptData drops exactly these five
                // characters.
                strData = string.Format("{0,5:00000}", Math.Min(strData.Length, 99999)) + strData; // Add length data to start of string
                var data = EncryptData(algorithm.Algorithm, keyInfo, algorithm.KeySize, algorithm.Block, PaddingMode.Zeros,
                    new ArraySegment<byte>(_encoding.GetBytes(strData)));

                return data.Array == null || data.Count == 0 ? "" : Convert.ToBase64String(data.Array, data.Offset, data.Count);
            }
            finally
            { 
                // KeyInfo is copied by value but its array is shared, so this zeroes the caller's
                // key bytes too.
                keyInfo.Clean(); 
            }
        }

        public byte[] EncryptData(CryptographySymetricProvider algorithm, KeyInfo keyInfo, byte[] data)
        {
            // This limit counts bytes; the string overload counts characters before the prefix and
            // UTF-8 encoding.
            long maxFileSize = 50000000; // 50Mb Max File Size limit (in bytes)

            if (data.Length > maxFileSize)
                throw new ArgumentException("Error. Data String too large. Keep within 50Mb.");

            try
            {
                return EncryptData(algorithm.Algorithm, keyInfo, algorithm.KeySize, algorithm.Block, PaddingMode.Zeros,
                    new ArraySegment<byte>(data)).CloneSegment();
            }
            finally
            {
                keyInfo.Clean(); // Clear Key ByyyArray from memory                                
            }
        }

        public string DecryptData(CryptographySymetricProvider algorithm, KeyInfo keyInfo, string strData) {
            byte[] crypted;
            try
            {
                // Bad Base64 is rethrown as ArgumentException with the original as inner
                // exception.
                crypted = Convert.FromBase64CharArray(strData.ToCharArray(), 0, strData.Length);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Error. Input Data is not base64 encoded.", ex);
            }

            try
            {
                ArraySegment<byte> data = DecryptData(algorithm.Algorithm, keyInfo, algorithm.KeySize, algorithm.Block,
                    PaddingMode.Zeros, new ArraySegment<byte>(crypted));
                // Substring(5) removes the length prefix added by the string EncryptData.
                return (_encoding.GetString(data.Array, data.Offset, data.Count)).Substring(5);
            }
            catch (Exception)
            {
                // Every failure in the try, including one from Substring, is replaced by this
                // exception, and the original is not kept as inner exception.
                throw new Exception("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data");
            }
            finally
            {
                keyInfo.Clean();
            }
        }

        public byte[] DecryptData(CryptographySymetricProvider algorithm, KeyInfo keyInfo, byte[] data)
        {
            try
            {
                return DecryptData(algorithm.Algorithm, keyInfo, algorithm.KeySize, algorithm.Block, PaddingMode.Zeros, new ArraySegment<byte>(data)).CloneSegment();
            }
            catch (Exception)
            {
                // As in the string overload, any failure surfaces only as this fixed message.
                throw new Exception("One or more attributes in this entity have been encrypted and cannot be viewed.");
            }
            finally
            {
                keyInfo.Clean();
            }
        }

        #region Private Methods
        private static void PreValidateData(string strData) {

            long maxFileSize = 50000000; // 50Mb Max File Size limit (in bytes)
            if (strData.Length > maxFileSize) // If data length greater than 50Mb
                throw new Exception("Error. Data String too large. Keep within 50Mb.");
        }

        private ArraySegment<byte> EncryptData(SymmetricAlgorithm algorithm, KeyInfo key, int keySize, int offset,
                                               PaddingMode paddingMode, ArraySegment<byte> data)
        {
            // KeySize is set before Key so the sizes agree; the first KeySize / 8 bytes of KeyData
            // become the key, e.g. 256 bits takes 32 bytes, and a shorter KeyData makes SubArray
            // throw.
            algorithm.KeySize = keySize;
            algorithm.Key = key.KeyData.SubArray(0, algorithm.KeySize / 8); //Set Key

            // A fresh random IV on each call, so equal inputs encrypt to different outputs.
            algorithm.GenerateIV(); //Generate Random IV from new Crypto Stream

            using (ICryptoTransform transform = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV))
            {
                // The IV goes first so decryption can find it, e.g. a 16-byte IV and 32 bytes of
                // ciphertext give a 48-byte result.
                return new ArraySegment<byte>(algorithm.IV.Append<byte>(transform.TransformFinalBlock(data.Array, data.Offset, data.Count)));
            }
        }

        public ArraySegment<byte> DecryptData(SymmetricAlgorithm algorithm, KeyInfo key, int keySize, int offset,
                                              PaddingMode paddingMode, ArraySegment<byte> data)
        {
            algorithm.KeySize = keySize; //Specify KeySize Passed
            algorithm.Key = key.KeyData.SubArray(0, algorithm.KeySize / 8); //Set Key
            // Reads from index 0 of the backing array; every caller in this class wraps a whole
            // array, so Offset is 0 there and offset is the IV length.
            algorithm.IV = data.Array.SubArray(0, offset); // IV is stored at the start of the data

            using (ICryptoTransform transform = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV))
            {
                // Skips the IV and decrypts the rest, e.g. offset 16 on a 48-byte input decrypts
                // the last 32 bytes.
                return new ArraySegment<byte>(transform.TransformFinalBlock(data.Array, data.Offset + offset, data.Count - offset));
            }
        }
        #endregion
    }
}
