/*
 * Encrypts and decrypts strings with AES using a secret fetched through IKeyVaultUtil under the
 * setting names KeyV_Url and SecretDbUrl. Both directions encode the secret as UTF-8, hash it with
 * SHA-256, and stretch the hash with Rfc2898DeriveBytes over a fixed salt and 1000 iterations into
 * a 256-bit key and a 128-bit IV. The same secret therefore always yields the same key and IV, so
 * Encrypt's Base64 output round-trips through Decrypt. Encrypt is asynchronous, while Decrypt
 * blocks on the lookup.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using PrivaTo.Cloud;

namespace PrivaTo.Cloud
{
    public class CredentialUtil
    {
        public static Random random = new Random();

        private readonly IKeyVaultUtil _keyVaultUtil;

        public CredentialUtil()
        {
            _keyVaultUtil = new KeyVaultUtil();
        }

        public async Task<string> Encrypt(string text)
        {
            // A null input is returned as null in both directions without contacting the key
            // store.
            if (text == null)
            {
                return null;
            }

            string encryptionKey = await _keyVaultUtil.GetKey("KeyV_Url", "SecretDbUrl");

            // GetKey returns null when the lookup fails; that case becomes an exception rather
            // than an encryption with no key.
            if (encryptionKey == null)
            {
                throw new ArgumentException("Key to encrypt is null. Contact Azure admin");
            }

            var toEncryptData = Encoding.UTF8.GetBytes(text);
            var encryptKey = Encoding.UTF8.GetBytes(encryptionKey);
            encryptKey = SHA256.Create().ComputeHash(encryptKey);

            var cypherData = Encrypt(toEncryptData, encryptKey);

            return Convert.ToBase64String(cypherData);
        }
        
        public string Decrypt(string encryptedText)
        {
            if (encryptedText == null)
            {
                return null;
            }

            // The asynchronous lookup runs on a thread-pool thread and is waited on, so this
            // method can stay synchronous.
            var decryptionKey = Task.Run(() => _keyVaultUtil.GetKey("KeyV_Url", "SecretDbUrl")).GetAwaiter().GetResult();

            if (decryptionKey == null)
            {
                throw new ArgumentException("Key to decrypt is null. Contact Admin Azure");
            }

            // Input that is not valid Base64 throws FormatException here, before any decryption.
            var encryptedTextBytes = Convert.FromBase64String(encryptedText);
            var decryptKey = Encoding.UTF8.GetBytes(decryptionKey);
            decryptKey = SHA256.Create().ComputeHash(decryptKey);

            var originalData = Decrypt(encryptedTextBytes, decryptKey);

            return Encoding.UTF8.GetString(originalData);
        }
        
        private static byte[] Encrypt(
            byte[] bytesToBeEncrypted,
            byte[] keyBytes)
        {
            byte[] encryptedBytes = null;

            var saltBytes = new byte[] {0, 0, 0, 0, 0, 0, 0, 0};

            using( var ms = new MemoryStream() )
            {
                using( var AES = new AesCryptoServiceProvider() )
                {
                    var key = new Rfc2898DeriveBytes( keyBytes, saltBytes, 1000 );

                    AES.KeySize = 256;
                    AES.BlockSize = 128;
                    // Key and IV come from one derived byte stream: the first 32 bytes are the key
                    // and the next 16 the IV, so Decrypt must request them in the same order.
                    AES.Key = key.GetBytes( AES.KeySize / 8 );
                    AES.IV = key.GetBytes( AES.BlockSize / 8 );

                    AES.Mode = CipherMode.CBC;

                    using( var cs = new CryptoStream( ms, AES.CreateEncryptor(), CryptoStreamMode.Write ) )
                    {
                        cs.Write( bytesToBeEncrypted, 0, bytesToBeEncrypted.Length );
                        // Closing the CryptoStream writes the final padded block, so reading ms
                        // before this would miss it; MemoryStream.ToArray still works after the
                        // stream is closed.
                        cs.Close();
                    }

                    encryptedBytes = ms.ToArray();
                }
            }

            return encryptedBytes;
        }
        
        private byte[] Decrypt(
            byte[] bytesToBeDecrypted,
            byte[] passwordBytes)
        {
            byte[] decryptedBytes = null;

            var saltBytes = new byte[] {0, 0, 0, 0, 0, 0, 0, 0};

            using( var ms = new MemoryStream() )
            {
                using( var AES = new AesCryptoServiceProvider() )
                {
                    var key = new Rfc2898DeriveBytes( passwordBytes, saltBytes, 1000 );

                    AES.KeySize = 256;
                    AES.BlockSize = 128;
                    AES.Key = key.GetBytes( AES.KeySize / 8 );
                    AES.IV = key.GetBytes( AES.BlockSize / 8 );
                    AES.Mode = CipherMode.CBC;

                    // The same key and IV run through a decryptor; a wrong secret or damaged data
                    // usually fails the padding check when the stream closes and throws
                    // CryptographicException.
                    using( var cs = new CryptoStream( ms, AES.CreateDecryptor(), CryptoStreamMode.Write ) )
                    {
                        cs.Write( bytesToBeDecrypted, 0, bytesToBeDecrypted.Length );
                        cs.Close();
                    }

                    decryptedBytes = ms.ToArray();
                }
            }
            return decryptedBytes;
        }
    }
}
