/*
 * Wraps BouncyCastle OpenPGP and .NET AES for the license module. EncryptFile turns a byte array
 * into a ZIP-compressed literal packet, encrypts it with CAST5 for the first encryption-capable
 * public key found in an armored or binary key string, and returns the result as an in-memory
 * stream. The static Decrypt overloads reverse this with a secret key ring and passphrase, writing
 * the literal data to a file and checking integrity protection when it is present. DecryptAes
 * decodes Base64 text and decrypts it with AES in CBC mode using the class's constant key and IV.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.Rest.Licenses;

namespace PrireNor.Web.Services.Rest.LicenseHandler.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class PgpEncryptDecrypt : IPgpEncryptDecrypt
    {
        private const int BufferSize = 65536;
        /// <summary>
        /// Key and BaseIv are UTF-8 encoded as written; their byte lengths must be a valid AES key
        /// size and exactly 16 bytes respectively, or assigning them to the AES provider throws
        /// CryptographicException.
        /// </summary>
        private const string Key = "KEY_PLACEHOLDER_";
        private const string BaseIv = "IV_PLACEHOLDER__";

        public Stream EncryptFile(byte[] inputData, string publicKey, bool armor, bool withIntegrityCheck)
        {
            try
            {
                // The key text is wrapped in a memory stream so the PGP decoder can read an
                // armored or binary key ring from it.
                using (Stream keyIn = GenerateStreamFromString(publicKey))
                {
                    PgpPublicKey encryptionKey = ReadPublicKey(keyIn);
                    using(var bOut = new MemoryStream())
                    {
                        // The payload is first built in bOut as a ZIP-compressed packet containing
                        // a binary literal packet named temp, stamped with the current local time.
                        var comData = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                        Stream cos = comData.Open(bOut);

                        var lData = new PgpLiteralDataGenerator();

                        Stream pOut = lData.Open(cos, PgpLiteralData.Binary, "temp", inputData.Length, DateTime.Now);
                        pOut.Write(inputData, 0, inputData.Length);

                        // Closing the literal generator and then the compressed generator finishes
                        // both packets; taking bOut.ToArray before both close would capture an
                        // incomplete message.
                        lData.Close();
                        comData.Close();

                        // withIntegrityCheck adds the modification detection packet that Decrypt
                        // later verifies; a new SecureRandom supplies the session key.
                        var cPk = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Cast5, withIntegrityCheck, new SecureRandom());

                        cPk.AddMethod(encryptionKey);
                        Stream outputMemoryStream = new MemoryStream();
                        byte[] bytes = bOut.ToArray();

                        // With armor, the encrypted packet goes through an ArmoredOutputStream
                        // that writes the ASCII header and footer, the footer when it is closed;
                        // otherwise raw binary packets go straight to the output stream.
                        if (armor)
                        {
                            using (var stream = new ArmoredOutputStream(outputMemoryStream))
                            {
                                using (Stream aOut = cPk.Open(stream, bytes.Length))
                                {
                                    aOut.Write(bytes, 0, bytes.Length);
                                    aOut.Close();
                                    stream.Close();
                                }
                            }
                        }
                        else
                        {
                            using (Stream aOut = cPk.Open(outputMemoryStream, bytes.Length))
                            {
                                aOut.Write(bytes, 0, bytes.Length);
                            }
                        }

                        // The output stream is returned open and positioned after the data, so the
                        // caller must rewind it before reading and is responsible for disposing
                        // it.
                        return outputMemoryStream;
                    }
                }
            }
            catch (PgpException pgpException)
            {
                throw pgpException;
            }
        }

        /// <summary>
        /// Checks both input files and the output path before opening anything; a missing file
        /// gives FileNotFoundException and a null or empty output path gives ArgumentNullException.
        /// </summary>
        public static void Decrypt(string inputfile, string privateKeyFile, string passPhrase, string outputFile)
        {
            if (!File.Exists(inputfile))
            {
                throw new FileNotFoundException(String.Format("Encrypted File [{0}] not found.", inputfile));
            }

            if (!File.Exists(privateKeyFile))
            {
                throw new FileNotFoundException(String.Format("Private Key File [{0}] not found.", privateKeyFile));
            }

            if (String.IsNullOrEmpty(outputFile))
            {
                throw new ArgumentNullException("Invalid Output file path.");
            }

            // Both files are closed by the using blocks whether the stream overload returns or
            // throws.
            using (Stream inputStream = File.OpenRead(inputfile))
            using (Stream privateKeyStream = File.OpenRead(privateKeyFile))
            {
                Decrypt(inputStream, privateKeyStream, passPhrase, outputFile);
            }
        }

        public static void Decrypt(Stream inputStream, Stream privateKeyStream, string passPhrase, string outputFile)
        {
            try
            {
                PgpObjectFactory pgpF = null;
                PgpEncryptedDataList encryptedDataList = null;
                PgpObject obj = null;
                PgpPrivateKey privateKey = null;
                PgpPublicKeyEncryptedData encryptedData = null;

                // GetDecoderStream accepts armored or binary input for both the message and the
                // key ring.
                pgpF = new PgpObjectFactory(PgpUtilities.GetDecoderStream(inputStream));

                PgpSecretKeyRingBundle pgpSec = new PgpSecretKeyRingBundle(PgpUtilities.GetDecoderStream(privateKeyStream));
                if (pgpF != null)
                    obj = pgpF.NextPgpObject();

                if (obj is PgpEncryptedDataList)
                {
                    encryptedDataList = (PgpEncryptedDataList)obj;
                }
                else
                {
                    // if first object isn't type PgpEncryptedDataList, then try the next one.
                    encryptedDataList = (PgpEncryptedDataList)pgpF.NextPgpObject();
                }

                //
                // Find the secret key
                //
                foreach (PgpPublicKeyEncryptedData pked in encryptedDataList.GetEncryptedDataObjects())
                {
                    // Recipients are tried in order and the first whose key id is in the secret
                    // ring is used; a null passPhrase throws NullReferenceException here, and an
                    // empty list leaves privateKey null.
                    privateKey = FindSecretKey(pgpSec, pked.KeyId, passPhrase.ToCharArray());
                    if (privateKey != null)
                    {
                        encryptedData = pked;
                        break;
                    }
                }

                // This is an ArgumentException, not a PgpException, so it passes the catch below
                // unchanged.
                if (privateKey == null)
                {
                    throw new ArgumentException("Secret key for message not found.");
                }

                PgpObjectFactory plainFact = null;

                // The decrypted stream holds either compressed data or a bare literal packet; each
                // branch below unwraps to the literal data and copies all of it into outputFile,
                // replacing any existing file.
                using (Stream clear = encryptedData.GetDataStream(privateKey))
                {
                    plainFact = new PgpObjectFactory(clear);

                PgpObject message = plainFact.NextPgpObject();

                if (message is PgpCompressedData)
                {
                    PgpCompressedData cData = (PgpCompressedData)message;
                    PgpObjectFactory pgpFact = null;

                    using (Stream compDataIn = cData.GetDataStream())
                    {
                        pgpFact = new PgpObjectFactory(compDataIn);

                    message = pgpFact.NextPgpObject();

                    // A one-pass signature list inside the compressed data is stepped over to
                    // reach the literal packet that follows it.
                    if (message is PgpOnePassSignatureList)
                    {
                        message = pgpFact.NextPgpObject();
                        PgpLiteralData ld = null;

                        // The cast throws InvalidCastException if the next object is not literal
                        // data.
                        ld = (PgpLiteralData)message;

                        using (Stream fOut = File.Create(outputFile))
                        {
                            Org.BouncyCastle.Utilities.IO.Streams.PipeAll(ld.GetInputStream(), fOut);
                        }
                    }
                    else
                    {
                        PgpLiteralData ld = null;

                        ld = (PgpLiteralData)message;

                        using (Stream fOut = File.Create(outputFile))
                        {
                            Org.BouncyCastle.Utilities.IO.Streams.PipeAll(ld.GetInputStream(), fOut);
                        }
                    }
                    }
                }
                else if (message is PgpLiteralData)
                {
                    PgpLiteralData ld = (PgpLiteralData)message;

                    string outFileName = ld.FileName;

                    using (Stream fOut = File.Create(outputFile))
                    {
                        Org.BouncyCastle.Utilities.IO.Streams.PipeAll(ld.GetInputStream(), fOut);
                    }
                }
                else if (message is PgpOnePassSignatureList)
                {
                    // A signature list that is not wrapped in compressed data is rejected.
                    throw new PgpException("Encrypted message contains a signed message - not literal data.");
                }
                else
                {
                    throw new PgpException("Message is not a simple encrypted file - type unknown.");
                }

                // Verify checks the integrity packet at the end of the decrypted stream, so it
                // must run after the literal data has been fully copied; a message without
                // integrity protection skips the check.
                if (encryptedData.IsIntegrityProtected() && !encryptedData.Verify())
                {
                    throw new PgpException("Message failed integrity check.");
                }
                }
            }
            catch (PgpException pgpException)
            {
                throw pgpException;
            }
        }

        public string DecryptAes(string encryptedText)
        {
            using(new AesCryptoServiceProvider())
            {
                byte[] key = Encoding.UTF8.GetBytes(Key);
                byte[] iV = Encoding.UTF8.GetBytes(BaseIv);
                // Invalid Base64 throws FormatException; an empty string decodes to an empty
                // array, which DecryptAesStringFromBytes rejects as cipherText.
                return DecryptAesStringFromBytes(Convert.FromBase64String(encryptedText), key, iV);
            }
        }

        private byte[] DecryptAes(byte[] encryptedData, RijndaelManaged rijndaelManaged)
        {
            using(new AesCryptoServiceProvider())
            {
                byte[] key = Encoding.UTF8.GetBytes(Key);
                byte[] iV = Encoding.UTF8.GetBytes(BaseIv);
                // The plaintext passes through a string and is then re-encoded as UTF-8 bytes.
                string decryptedValue = DecryptAesStringFromBytes(encryptedData, key, iV);
                return Encoding.UTF8.GetBytes(decryptedValue);
            }
        }

        private static PgpPublicKey ReadPublicKey(Stream inputStream)
        {
            // Takes the first key flagged for encryption across all rings, which may be a subkey
            // when the master key only signs.
            inputStream = PgpUtilities.GetDecoderStream(inputStream);
            var pgpKeyRingBundle = new PgpPublicKeyRingBundle(inputStream);
            foreach (PgpPublicKeyRing publicKeyRing in pgpKeyRingBundle.GetKeyRings())
            {
                foreach (PgpPublicKey publicKey in publicKeyRing.GetPublicKeys())
                {
                    if (publicKey.IsEncryptionKey)
                    {
                        return publicKey;
                    }
                }
            }

            throw new ArgumentException("Can't find encryption key in key ring.");
        }

        private static PgpPrivateKey FindSecretKey(PgpSecretKeyRingBundle pgpSec, long keyId, char[] pass)
        {
            // Returns null only when the key id is absent from the bundle, which lets Decrypt move
            // on to the next recipient; otherwise the passphrase is used to unlock the key.
            PgpSecretKey pgpSecKey = pgpSec.GetSecretKey(keyId);
            if (pgpSecKey == null)
            {
                return null;
            }

            return pgpSecKey.ExtractPrivateKey(pass);
        }

        private static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            // StreamWriter writes UTF-8 by default. The writer is not disposed on success because
            // that would also close the returned stream; the position is reset so readers start at
            // the beginning.
            var writer = new StreamWriter(stream);
            try
            {
                writer.Write(s);
                writer.Flush();
                stream.Position = 0;
                return stream;
            }
            catch
            {
                writer.Dispose();
                throw;
            }

        }

        private RijndaelManaged GetRijndaelManaged()
        {
            byte[] key = Encoding.UTF8.GetBytes(Key);
            byte[] iv = Encoding.UTF8.GetBytes(BaseIv);
            // Uses the same constant key and IV with CBC and PKCS7, which are also the default
            // mode and padding of the AES provider used in DecryptAesStringFromBytes.
            return new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128,
                Key = key,
                IV = iv
            };
        }

        /// <summary>
        /// Null or empty cipher text, key or IV each throw ArgumentNullException naming that
        /// argument; a wrong key or corrupted data surfaces as CryptographicException when the
        /// final padding is checked.
        /// </summary>
        private string DecryptAesStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            // Check arguments.
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("cipherText");
            }
            if (Key == null || Key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (IV == null || IV.Length <= 0)
            {
                throw new ArgumentNullException("IV");
            }

            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an AesCryptoServiceProvider object
            // with the specified key and IV.
            using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
            {
                // Assigning Key and IV checks their lengths, and CreateDecryptor then uses the
                // same pair.
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader decodes the plaintext as UTF-8 unless a byte order mark
                        // indicates otherwise, reading until the crypto stream ends.
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return plaintext;
        }
    }
}
