/*
 * Tests the static Encryption helper. Each encrypted value starts with a "CRYPT.n:" prefix that
 * names the algorithm, and GetEncryptionPrefix and IsEncrypted read that prefix from strings and
 * byte arrays. The default CRYPT_4 can be reversed, while CRYPT_2 is a one-way hash. Values that
 * are already encrypted pass EncryptString unchanged, and plain values pass DecryptString
 * unchanged. The tests also fix the exact messages that callers see when decoding or decryption
 * fails.
 */
using System;
using System.Linq;
using System.Text;
using Prirenor.Crypto;
using Xunit;

namespace Prirenor.Crypto.Tests
{
    /// <summary>
    /// Encryption as the settings and data access layers call it, with the key the code ships.
    /// </summary>
    public class EncryptionTests
    {
        [Fact]
        public void EncryptString_ThenDecryptString_RoundTripsWithAesByDefault()
        {
            // The non-ASCII letter and the semicolon check that text encoding survives the round
            // trip.
            string encrypted = Encryption.EncryptString("Pässword;1");

            Assert.StartsWith("CRYPT.4:", encrypted);
            Assert.True(Encryption.IsEncrypted(encrypted));
            Assert.Equal(ECryptType.CRYPT_4, Encryption.GetEncryptionPrefix(encrypted));
            Assert.Equal("Pässword;1", Encryption.DecryptString(encrypted));
            // The key argument does not change the result for this value; it still decrypts.
            Assert.Equal("Pässword;1", Encryption.DecryptString("unused key", encrypted));

            // Encrypted bytes carry the same prefix, since GetEncryptionPrefix reads CRYPT_4 from
            // the byte array.
            byte[] bytes = Encryption.EncryptBytes(Encoding.UTF8.GetBytes("file body"));
            Assert.Equal(ECryptType.CRYPT_4, Encryption.GetEncryptionPrefix(bytes));
            Assert.Equal("file body", Encoding.UTF8.GetString(Encryption.DecryptBytes(bytes)));
        }

        [Fact]
        public void EncryptBytes_ThenDecryptBytes_RoundTripsBinaryContent()
        {
            // All 256 byte values, including sequences that are not valid UTF-8, must survive the
            // round trip.
            byte[] content = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();

            Assert.Equal(content, Encryption.DecryptBytes(Encryption.EncryptBytes(content)));
        }

        [Fact]
        public void DecryptString_ReadsTheLongPrefixForm()
        {
            string encrypted = Encryption.EncryptString("secret");

            // The long prefix form, "CRYPT.4." plus a suffix before the colon, decrypts the same
            // payload.
            Assert.Equal("secret", Encryption.DecryptString(encrypted.Replace("CRYPT.4:", "CRYPT.4.PRIRENOR:")));
        }

        [Fact]
        public void EncryptString_Sha512_IsAOneWayUpperHexHash()
        {
            // The CRYPT_2 result is the prefix followed by 128 uppercase hex characters, one
            // 512-bit digest.
            string hash = Encryption.EncryptString("abc", ECryptType.CRYPT_2);

            Assert.Equal("CRYPT.2:DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F", hash);
            // A hash cannot be reversed, so DecryptString returns it unchanged.
            Assert.Equal(hash, Encryption.DecryptString(hash));
        }

        [Theory]
        [InlineData("CRYPT.4:abc", ECryptType.CRYPT_4)]
        [InlineData("CRYPT.1.PRIRENOR:abc", ECryptType.CRYPT_1)]
        [InlineData("CRYPT.9:abc", ECryptType.NONE)]
        [InlineData("CRYPT.4", ECryptType.NONE)]
        [InlineData("crypt.4:abc", ECryptType.NONE)]
        [InlineData("", ECryptType.NONE)]
        [InlineData(null, ECryptType.NONE)]
        public void GetEncryptionPrefix_NeedsCryptDotKnownNumberAndData(string value, ECryptType expected)
        {
            Assert.Equal(expected, Encryption.GetEncryptionPrefix(value));
            // Both lookups must agree: IsEncrypted is true exactly when the prefix is a known
            // type. An unknown number, a missing colon, lowercase, empty and null all give NONE.
            Assert.Equal(expected != ECryptType.NONE, Encryption.IsEncrypted(value));
        }

        [Fact]
        public void PlainValues_PassDecrypt_EncryptedValues_PassEncrypt_Unchanged()
        {
            string encrypted = Encryption.EncryptString("secret");

            // Text without a prefix comes back as is from DecryptString, and an already encrypted
            // value is never encrypted again, even when another algorithm is asked for.
            Assert.Equal("plain text", Encryption.DecryptString("plain text"));
            Assert.Equal(encrypted, Encryption.EncryptString(encrypted));
            Assert.Equal(encrypted, Encryption.EncryptString(encrypted, ECryptType.CRYPT_2));
        }

        [Theory]
        [InlineData(ECryptType.CRYPT_1)]
        [InlineData(ECryptType.CRYPT_3)]
        public void EncryptString_DecryptOnlyOrOptionsAlgorithm_IsNotSupported(ECryptType type)
        {
            // CRYPT_1 and CRYPT_3 are recognised as prefixes, but EncryptString refuses to produce
            // them.
            Assert.Throws<NotSupportedException>(() => Encryption.EncryptString("secret", type));
        }

        [Fact]
        public void DecryptString_NotBase64_FailsWithItsMessage()
        {
            // Assert.Throws checks the exact type, so a subclass of Exception would fail this
            // test.
            var e = Assert.Throws<Exception>(() => Encryption.DecryptString("CRYPT.4:not*base64!"));

            Assert.Equal("Error. Input Data is not base64 encoded.", e.Message);
        }

        [Fact]
        public void DecryptString_CorruptedOrForeignKeyCiphertext_FailsAfterBothKeys()
        {
            string encrypted = Encryption.EncryptString("secret value");
            byte[] raw = Convert.FromBase64String(encrypted.Substring("CRYPT.4:".Length));
            // XOR with 0x5A flips four bits of the last byte; the text stays valid base64, so the
            // failure comes from decryption and not from decoding.
            raw[raw.Length - 1] ^= 0x5A;
            string corrupted = "CRYPT.4:" + Convert.ToBase64String(raw);

            var e = Assert.Throws<Exception>(() => Encryption.DecryptString(corrupted));

            Assert.Equal("Error. Decryption Failed. Possibly due to incorrect Key or corrupted data", e.Message);
        }

        [Fact]
        public void GenerateRandomPassword_LengthFromMinBelowMax_LettersAndDigitsOnly()
        {
            for (int i = 0; i < 50; i++)
            {
                // The maximum is exclusive: (8, 12) gives lengths 8 to 11. Fifty runs sample the
                // lengths and the characters.
                string password = Encryption.GenerateRandomPassword(8, 12);

                Assert.InRange(password.Length, 8, 11);
                Assert.True(password.All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')), password);
            }
        }
    }
}
