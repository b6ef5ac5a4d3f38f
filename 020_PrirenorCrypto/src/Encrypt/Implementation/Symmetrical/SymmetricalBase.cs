/*
 * Shared engine for the block-cipher algorithms. Subclasses supply the cipher, the prefix, and how
 * key and IV are cut from a hash, and this class does the rest. Both directions hash a key string
 * with SHA-1, let the subclass slice key and IV, and run the data through a CryptoStream using the
 * algorithm's default mode and padding. Strings get a five-digit header, are encoded as UTF-8, and
 * are stored as Base64 after the prefix. Byte arrays become the prefix bytes followed by raw
 * ciphertext.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Prirenor.Crypto.Encrypt.Implementation.Symmetrical
{
    public abstract class SymmetricalBase : EncryptBase
    {
        /// <summary>
        /// Neither key string is used directly; each is hashed first. Key1 serves all encryption
        /// and is tried first on decryption, and Key2 is used only as the string-decryption
        /// fallback.
        /// </summary>
        protected const string Key1 = "<SYMMETRIC_KEY_1>";
        protected const string Key2 = "<SYMMETRIC_KEY_2>";

        /// <summary>
        /// Subclasses return a new algorithm instance on every get, so each encryptor or decryptor
        /// comes from its own object.
        /// </summary>
        protected abstract SymmetricAlgorithm SymmetricAlgorithm { get; }

        protected abstract string Prefix { get; }

        protected SymmetricalBase(EncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }

        protected string EncryptDataSymmetric(string strData)
        {
            string error;
            // The limit counts characters, not encoded bytes.
            if (strData.Length > 50000000)
            {
                error = "Error. Data String too large. Keep within 50Mb.";
                throw new Exception(error);
            }

            // Get the byte array to encrypt
            System.Text.UTF8Encoding encoding = _encryptUtil.GetEncoding();
            if (encoding.GetType().Equals(typeof(ASCIIEncoding)))
            {
                for (int i = 0, limit = strData.Length; i < limit; i++)
                {
                    if (strData[i] >= 128)
                    {
                        error = string.Format("Error. Character '{0}' is not supported for encryption.", strData[i]);
                        throw new Exception(error);
                    }
                }
            }

            // The key hash is recomputed from Key1 on every call, and nothing is cached between
            // calls.
            byte[] bpHash = InitKeyHash(Key1);
            if (bpHash == null)
            {
                error = "Error. Fail to generate key hash for encryption";
                throw new Exception(error);
            }

            byte[] m_Key = InitKey1(bpHash);
            byte[] m_IV = InitKey2(bpHash);

            if ((m_Key == null) || (m_IV == null))
            {
                error = "Error. Fail to generate key for encryption";
                throw new Exception(error);
            }

            // The length is prepended as five digits, capped at 99999, so "hello" becomes
            // "00005hello". Decryption drops these five characters without reading them.
            strData = string.Format("{0,5:00000}", Math.Min(strData.Length, 99999)) + strData;

            ArraySegment<byte> ciphertext = InternalEncryptData(encoding.GetBytes(strData), m_Key, m_IV);
            // Convert the encrypted stream to a printable string

            string result;
            if ((ciphertext.Array == null) || (ciphertext.Count == 0))
            {
                result = "";
            }
            else
            {
                // Only Count bytes are encoded, because the segment's array is the stream's
                // internal buffer and can be longer than the ciphertext.
                result = Convert.ToBase64String(ciphertext.Array, 0, ciphertext.Count);
            }

            // The prefix stays plain text ahead of the Base64, so GetEncryptionPrefix can
            // recognise the value.
            result = Prefix + result;
            return result;
        }

        /// <summary>
        /// Byte arrays get no length header and no Base64. The output is the UTF-8 prefix bytes
        /// followed directly by the ciphertext, so DecryptDataSymmetric(byte[]) strips that same
        /// number of bytes.
        /// </summary>
        protected byte[] EncryptDataSymmetric(byte[] inData)
        {
            if (inData.Length > 50000000)
            {
                throw new Exception("Error. Data String too large. Keep within 50Mb.");
            }

            byte[] bpHash = InitKeyHash(Key1);
            if (bpHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for encryption");
            }

            byte[] m_Key = InitKey1(bpHash);
            byte[] m_IV = InitKey2(bpHash);

            if ((m_Key == null) || (m_IV == null))
            {
                throw new Exception("Error. Fail to generate key for encryption");
            }

            ArraySegment<byte> ciphertext = InternalEncryptData(inData, m_Key, m_IV);

            // SubArray trims the stream's internal buffer down to the Count bytes actually
            // written.
            var toByte = ciphertext.Array.SubArray(0, ciphertext.Count);
            var prefixBytes = _encryptUtil.GetEncoding().GetBytes(Prefix);

            return prefixBytes.Append(toByte);
        }

        /// <summary>
        /// Decript a incoming string to desencrypt and return it
        /// </summary>
        /// <param name="data">Encrypted String</param>
        /// <param name="keyToDecrypt">Key used to decrypt</param>
        protected string DecryptDataSymmetric(string data, string keyToDecrypt = Key1)
        {
            // Remove the prefix
            string rawData = data.Substring(Prefix.Length);

            // keyToDecrypt is Key1 on the first call and Key2 only on the retry made in the catch
            // below.
            byte[] bpHash = InitKeyHash(keyToDecrypt);
            if (bpHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for decryption");
            }

            byte[] m_Key = InitKey1(bpHash);
            byte[] m_IV = InitKey2(bpHash);

            if ((m_Key == null) || (m_IV == null))
            {
                throw new Exception("Error. Fail to generate key for decryption");
            }

            // Now decrypt
            // Convert the incoming string, which we assume to be an encryted string then Base 64 encoded,
            // into a byte array.
            byte[] FromBase64Stream;
            try
            {
                // Only the text after the prefix is converted. A failure here is not retried with
                // Key2, because it happens outside the try that triggers the fallback.
                FromBase64Stream = Convert.FromBase64CharArray(rawData.ToCharArray(), 0, rawData.Length);
            }
            catch (Exception e)
            {
                throw new Exception("Error. Input Data is not base64 encoded.", e);
            }

            // Decrypted the Byte Array
            try
            {
                // The result is decoded as UTF-8 and the five-digit header is dropped, so
                // "00005hello" yields "hello".
                return _encryptUtil.GetEncoding().GetString(InternalDecryptData(FromBase64Stream, m_Key, m_IV)).Substring(5);
            }
            catch (Exception e)
            {
                // A decryption or decoding failure under Key1 triggers exactly one retry with
                // Key2. The retry passes Key2, so a second failure skips this branch and throws
                // below.
                if (keyToDecrypt == SymmetricalBase.Key1)
                {
                    return DecryptDataSymmetric(data, SymmetricalBase.Key2);
                }

                throw new Exception("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data", e);
            }
        }

        /// <summary>
        /// Decipher a incoming byte[] to desencrypt and return it
        /// </summary>
        /// <param name="data">Encrypted value</param>
        protected byte[] DecryptDataSymmetric(byte[] data)
        {
            //Remove the prefix
            int index = data.Length - Prefix.Length;

            // This is the ciphertext length after the prefix. With "CRYPT.4:" (8 ASCII bytes) and
            // 40 input bytes, 32 bytes are copied from offset 8.
            byte[] rawData = new byte[index];
            Array.Copy(data, Prefix.Length, rawData, 0, index);

            // Byte arrays are decrypted with Key1 only. Unlike strings, they get no Key2 retry and
            // have no header to strip.
            byte[] bpHash = InitKeyHash(Key1);
            if (bpHash == null)
            {
                throw new Exception("Error. Fail to generate key hash for decryption");
            }

            byte[] m_Key = InitKey1(bpHash);
            byte[] m_IV = InitKey2(bpHash);

            if ((m_Key == null) || (m_IV == null))
            {
                throw new Exception("Error. Fail to generate key for decryption");
            }


            try
            {
                return InternalDecryptData(rawData, m_Key, m_IV);
            }
            catch (Exception e)
            {
                throw new Exception("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data", e);
            }
        }

        protected abstract byte[] InitKey1(byte[] bpHash);

        protected abstract byte[] InitKey2(byte[] bpHash);

        private byte[] InternalDecryptData(byte[] bPlain, byte[] m_Key, byte[] m_IV)
        {
            ICryptoTransform desdecrypt = SymmetricAlgorithm.CreateDecryptor(m_Key, m_IV);
            // The CryptoStream decrypts while it reads from bPlain. Padding is checked when the
            // last block is read, so a wrong key or corrupted data typically throws a
            // CryptographicException inside CopyTo.
            CryptoStream cryptoStreamDecr = new CryptoStream(new MemoryStream(bPlain), desdecrypt, CryptoStreamMode.Read);

            using (MemoryStream ms = new MemoryStream())
            {
                cryptoStreamDecr.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private ArraySegment<byte> InternalEncryptData(byte[] inData, byte[] m_Key, byte[] m_IV)
        {
            ICryptoTransform encryptor = SymmetricAlgorithm.CreateEncryptor(m_Key, m_IV);
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    csEncrypt.Write(inData, 0, inData.Length);
                    // FlushFinalBlock writes the padded last block, so the length must be read
                    // after it or that block would be missing.
                    csEncrypt.FlushFinalBlock();
                    // GetBuffer exposes the MemoryStream's whole internal array, which can be
                    // longer than the data, so the segment is bounded by Length. Closing the
                    // streams afterwards leaves that array intact for the caller.
                    ArraySegment<byte> ciphertext = new ArraySegment<byte>(msEncrypt.GetBuffer(), 0, (int)msEncrypt.Length);
                    csEncrypt.Close();
                    return ciphertext;
                }
            }
        }

        private byte[] InitKeyHash(string strKey)
        {
            try
            {
                // Each character becomes one ASCII byte, and characters above 127 become '?'.
                byte[] bpStrKey = new byte[strKey.Length];
                ASCIIEncoding encoding = new ASCIIEncoding();
                encoding.GetBytes(strKey, 0, strKey.Length, bpStrKey, 0);

                // SHA-1 yields 20 bytes, which InitKey1 and InitKey2 slice into key and IV.
                SHA1CryptoServiceProvider hash = new SHA1CryptoServiceProvider();
                byte[] hashedKey = hash.ComputeHash(bpStrKey);

                return hashedKey;
            }
            catch (Exception)
            {
                // Any failure here, such as a null key string, returns null, and the callers turn
                // that into a key-hash error.
                return null;
            }
        }
    }
}
