/*
 * Shared pipeline for symmetric encryptors. Each call hashes the Key constant (ASCII bytes, then
 * SHA-1), lets the subclass cut a key and IV from that hash, and runs the subclass's
 * SymmetricAlgorithm through a CryptoStream. String output is Prefix plus Base64 ciphertext of the
 * plaintext behind a five-digit length field. Byte output is the encoded Prefix followed by raw
 * ciphertext with no length field. Decryption skips Prefix.Length characters or bytes and reverses
 * these steps; the byte form lines up only when Prefix encodes to one byte per character.
 */
using PrireNor.Commons.CryptographyServices;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace PrireNor.Commons.Encrypt.Implementation.Symmetrical
{
    public abstract class SymmetricalBase : EncryptBase
    {
        /// <summary>
        /// This is the sole input to key derivation, so changing it leaves earlier ciphertext
        /// undecryptable.
        /// </summary>
        protected const string Key = "ENCRYPTION-KEY-PLACEHOLDER";
        protected abstract SymmetricAlgorithm SymmetricAlgorithm { get; }
        protected abstract string Prefix { get; }

        /// <summary>
        /// Both methods receive the 20-byte SHA-1 hash from InitKeyHash and return the key or IV,
        /// or null to signal failure.
        /// </summary>
        protected abstract byte[] InitKey1(byte[] bpHash);
        protected abstract byte[] InitKey2(byte[] bpHash);

        protected  SymmetricalBase(IEncryptUtil encryptUtil)
            : base(encryptUtil) { }

        protected string EncryptDataSymmetric(string strData)
        {
            string sReturn = null;

            // Here the limit counts characters; the byte overload applies the same number to
            // bytes.
            if (strData.Length > 50000000)
            {
                sReturn = "Error. Data String too large. Keep within 50Mb.";
                throw new Exception(sReturn);
            }

            var encoding = _encryptUtil.GetEncoding();
            // Check output is ASCII if using ASCIIEncoding
            if (encoding.GetType().Equals(typeof(ASCIIEncoding)))
            {
                for (var i = 0; i < strData.Length; i++)
                {
                    if (strData[i] >= 128)
                    {
                        sReturn = String.Format("Error. Character '{0}' is not supported for encryption.", strData[i]);
                        throw new Exception(sReturn);
                    }
                }
            }

            var m_KeyHash = InitKeyHash(Key);

            if (m_KeyHash == null)
            {
                sReturn = "Error. Fail to generate key hash for encryption";
                throw new Exception(sReturn);
            }

            // Key and IV come from the same fixed hash, so identical plaintext always yields
            // identical ciphertext.
            var m_Key = InitKey1(m_KeyHash);
            var m_IV = InitKey2(m_KeyHash);

            if (m_Key == null || m_IV == null)
            {
                sReturn = "Error. Fail to generate key for encryption";
                throw new Exception(sReturn);
            }

            // Prepends the length as five zero-padded digits, capped at 99999. For example, "abc"
            // becomes "00003abc", and a 120000-character string gets "99999". Decryption drops
            // these five characters without reading them.
            strData = String.Format("{0,5:00000}", Math.Min(strData.Length, 99999)) + strData;
            var arrData = encoding.GetBytes(strData);

            var bpResult = InternalEncryptData(arrData, m_Key, m_IV);
            if (bpResult.Array == null || bpResult.Count == 0)
            {
                sReturn = String.Empty;
            }
            else
            {
                // Only Count bytes are encoded, because the array behind the segment is the
                // stream's buffer and can be longer than the data written.
                sReturn = Convert.ToBase64String(bpResult.Array, 0, bpResult.Count);
            }

            // An empty ciphertext leaves just the prefix.
            return Prefix + sReturn;
        }

        protected byte[] EncryptDataSymmetric(byte[] inData)
        {
            var encoding = _encryptUtil.GetEncoding();
            if (inData.Length > 50000000)
            {
                throw new Exception("Error. Data String too large. Keep within 50Mb.");
            }

            var m_KeyHash = InitKeyHash(Key);

            if (m_KeyHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for encryption");
            }

            var m_Key = InitKey1(m_KeyHash);
            var m_IV = InitKey2(m_KeyHash);

            if (m_Key == null || m_IV == null)
            {
                throw new Exception("Error. Fail to generate key for encryption");
            }

            var bpResult = InternalEncryptData(inData, m_Key, m_IV);

            // Cuts the stream buffer to the written ciphertext length before the prefix bytes are
            // joined in front of it.
            var segment = bpResult.Array.SubArray(0, bpResult.Count);
            return encoding.GetBytes(Prefix).Append(segment);
        }

        protected string DecryptDataSymmetric(string data)
        {
            //buid base64 data
            var base64Data = data.Substring(Prefix.Length);

            var m_KeyHash = InitKeyHash(Key);

            if (m_KeyHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for decryption");
            }

            var m_Key = InitKey1(m_KeyHash);
            var m_IV = InitKey2(m_KeyHash);

            if (m_Key == null || m_IV == null)
            {
                throw new Exception("Error. Fail to generate key for decryption");
            }

            byte[] bpData;
            try
            {
                // Bad Base64 is rethrown with its own message, before any decryption is attempted.
                bpData = Convert.FromBase64CharArray(base64Data.ToCharArray(), 0, base64Data.Length);
            }
            catch (Exception exp)
            {
                throw new Exception("Error. Input Data is not base64 encoded.", exp);
            }

            try
            {
                var bpResult = InternalDecryptData(bpData, m_Key, m_IV);
                // Decoded text shorter than five characters makes Substring throw, and that
                // surfaces as the decryption-failed exception.
                return _encryptUtil.GetEncoding().GetString(bpResult).Substring(5);
            }
            catch (Exception exp)
            {
                throw new Exception("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data", exp);
            }
        }

        protected byte[] DecryptDataSymmetric(byte[] data)
        {
            //buid base64 data
            var lenghtData =  data.Length - Prefix.Length;
            var dataBuild = new byte[lenghtData];
            Array.Copy(data, Prefix.Length, dataBuild, 0, lenghtData);

            var m_KeyHash = InitKeyHash(Key);

            if (m_KeyHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for decryption");
            }

            var m_Key = InitKey1(m_KeyHash);
            var m_IV = InitKey2(m_KeyHash);

            if (m_Key == null || m_IV == null)
            {
                throw new Exception("Error. Fail to generate key for decryption");
            }

            try
            {
                return InternalDecryptData(dataBuild, m_Key, m_IV);
            }
            catch (Exception exp)
            {
                throw new Exception("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data", exp);
            }
        }
    
        /// <summary>
        /// Reads all of the ciphertext through the decrypting CryptoStream into memory. A wrong key
        /// or damaged data usually fails at padding removal during CopyTo, and the callers wrap
        /// that failure.
        /// </summary>
        private byte[] InternalDecryptData(byte[] bPlain, byte[] m_Key, byte[] m_IV)
        {
            var encryptor = SymmetricAlgorithm.CreateDecryptor(m_Key, m_IV);

            var csDecrypt = new CryptoStream(new MemoryStream(bPlain), encryptor, CryptoStreamMode.Read);
            using (var msDecrypt = new MemoryStream())
            {
                csDecrypt.CopyTo(msDecrypt);
                return msDecrypt.ToArray();
            }
        }

        /// <summary>
        /// FlushFinalBlock writes the padded last block before the length is taken; without it the
        /// final block would be missing. The segment refers to the MemoryStream buffer captured
        /// before the streams close, so no copy is made.
        /// </summary>
        private ArraySegment<byte> InternalEncryptData(byte[] inData, byte[] m_Key, byte[] m_IV)
        {
            var encryptor = SymmetricAlgorithm.CreateEncryptor(m_Key, m_IV);

            using (var msEncrypt = new MemoryStream())
            {
                using (var csDecrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    csDecrypt.Write(inData, 0, inData.Length);
                    csDecrypt.FlushFinalBlock();
                    var bpResult = new ArraySegment<byte>(msEncrypt.GetBuffer(), 0, (int)msEncrypt.Length);
                    csDecrypt.Close();
                    return bpResult;
                }
            }
        }
    
        /// <summary>
        /// ASCIIEncoding turns non-ASCII characters into '?', and SHA-1 always yields 20 bytes,
        /// which is the size InitKey1 and InitKey2 index into. Any failure returns null.
        /// </summary>
        private byte[] InitKeyHash(string strKey)
        {
            try
            {
                var bpData = new byte[strKey.Length];
                var Enconding = new ASCIIEncoding();
                Enconding.GetBytes(strKey, 0, strKey.Length, bpData, 0);
                var MD5 = new SHA1CryptoServiceProvider();
                return MD5.ComputeHash(bpData);
            }
            catch (Exception)
            {
                return null;
            }
        } 
    }
}
