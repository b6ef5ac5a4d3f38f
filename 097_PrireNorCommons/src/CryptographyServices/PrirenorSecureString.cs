/*
 * Keeps a secret in a SecureString and hands it out as bytes only when needed. The constructors
 * load it from a Guid as uppercase hyphenated text, or from bytes or a KeyInfo with one char per
 * byte. ConvertToByteArray and ConvertToKeyInfo read it back by taking the low byte of each char,
 * so bytes go in and come out unchanged. Clear and Dispose release the SecureString, after which
 * any conversion throws ArgumentNullException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Prirenor SecureString. Provides methods to create and use SecureStrings
    /// </summary>
    public class PrirenorSecureString : IDisposable
    {
        #region Fields

        /// <summary>
        /// The data
        /// </summary>
        private SecureString _data;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorSecureString" /> class.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        public PrirenorSecureString(Guid guid)
        {
            _data = ConvertToSecureString(guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorSecureString" /> class.
        /// </summary>
        /// <param name="byteArray">The byte array.</param>
        public PrirenorSecureString(byte[] byteArray)
        {
            _data = ConvertToSecureString(byteArray);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorSecureString" /> class.
        /// </summary>
        /// <param name="keyInfo">The key information.</param>
        internal PrirenorSecureString(KeyInfo keyInfo)
        {
            _data = ConvertToSecureString(keyInfo);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts 
        /// </summary>
        /// <returns>The string content as Byte Array</returns>
        internal byte[] ConvertToByteArray()
        {
            // Returns a fresh array that the caller owns; it is not wiped here.
            return ConvertToByteArrayAscii(this._data);
        }

        /// <summary>
        /// Converts to key information.
        /// </summary>
        /// <returns>A KeyInfo with the Binary Data of the string</returns>
        internal KeyInfo ConvertToKeyInfo()
        {
            var data = ConvertToByteArrayAscii(this._data);
            // KeyData is replaced by the converted array, so the KeyInfo holds exactly those
            // bytes.
            return new KeyInfo(data.Length)
            {
                KeyData = data
            };
        }

        /// <summary>
        /// Clears this SecureString
        /// </summary>
        public void Clear()
        {
            if (_data != null)
            {
                _data.Dispose();
            }
            // Clear may be called more than once; a second call finds null and does nothing.
            _data =  null;
        }

        /// <summary>
        /// Converts a guid to SecureString.        
        /// </summary>
        /// <param name="passwordGuid">The password GUID</param>
        /// <returns>The SecureString version of the Guid</returns>
        private static SecureString ConvertToSecureString(Guid passwordGuid)
        {

            var securePassword = new SecureString();

            // Intercambio de la codificacion para poder usar un guid como password de encriptado
            // 03 02 01 00 - 05 04 - 07 06 - 08 09 - 0A 0B 0C 0D 0E 0F 10 11
            //
            var guidMap = new[]
            {3, 2, 1, 0, 5, 4, 7, 6, 8, 9, 10, 11, 12, 13, 14, 15};
            // Guid.ToByteArray stores the first three fields little-endian, so guidMap reverses
            // bytes 0–3, 4–5 and 6–7 to get the order in which the Guid's text form prints them.
            var byteArray = passwordGuid.ToByteArray();
            for (var i = 0; i < byteArray.Length; i++)
            {
                var b = byteArray[guidMap[i]];
                // High nibble first, then low, giving two hex digits per byte.
                securePassword.AppendChar(HexToChar(b >> 4));
                securePassword.AppendChar(HexToChar(b & 0xF));
                
                // Dashes after the 4th, 6th, 8th and 10th bytes give the 8-4-4-4-12 layout, 36
                // characters in all.
                if (i == 3 || i == 5 || i == 7 || i == 9)
                {
                    securePassword.AppendChar('-');
                }
            }

            // The plain byte copy is zeroed once its digits are in the SecureString.
            Array.Clear(byteArray, 0, byteArray.Length);
            // Made read-only so nothing can be appended to the stored secret afterwards.
            securePassword.MakeReadOnly();
            return securePassword;
        }


        /// <summary>
        /// Converts a byte array to SecureString.        
        /// </summary>
        /// <param name="byteArray">The password</param>
        /// <returns>The SecureString version of the Byte Array representation</returns>
        private static SecureString ConvertToSecureString(byte[] byteArray)
        {
            var securePassword = new SecureString();

            foreach (var b in byteArray)
            {
                // Each byte becomes the char with the same code, 0 to 255, so
                // ConvertToByteArrayAscii can take it back as the low byte.
                securePassword.AppendChar((char)b);
            }

            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>
        /// Converts the key to secure string.
        /// </summary>
        /// <param name="key">The key information.</param>
        /// <returns></returns>
        private static SecureString ConvertToSecureString(KeyInfo key)
        {
            var securePassword = new SecureString();

            foreach (var b in key.KeyData)
            {
                securePassword.AppendChar((char)b);
            }

            securePassword.MakeReadOnly();
            return securePassword;
        }

        /// <summary>
        /// Hexes to character.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The character corresponding with the value</returns>
        private static char HexToChar(int value)
        {
            // 10–15 map to 'A'–'F' (0x37 + 10 = 0x41, 'A') and 0–9 to '0'–'9', so the text is
            // uppercase.
            if (value >= 0xA)
            {
                return (char) (value + 0x37);
            }

            return (char)(value + 0x30);
        }

        /// <summary>
        /// Convert the String To Pure Bytes
        /// </summary>
        /// <param name="securePassword">The secure password.</param>
        /// <returns>The array of bytes found</returns>
        /// <exception cref="System.ArgumentNullException">securePassword</exception>
        private static byte[] ConvertToByteArrayAscii(SecureString securePassword)
        {
            if (securePassword == null)
                throw new ArgumentNullException("securePassword");

            var unmanagedString = IntPtr.Zero;
            var length = securePassword.Length;
            // UTF-16 uses two bytes per char, so the buffer holds length × 2 bytes.
            var byteArray = new Byte[length * 2];

            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                var bytes = new byte[length];
                // Copies the unmanaged UTF-16 text into the managed buffer.
                Marshal.Copy(unmanagedString, byteArray, 0, length * 2);

                for (var i = 0; i < length; i++)
                {
                    // Even indexes hold the low byte of each little-endian UTF-16 char and the
                    // high byte is dropped, so a char above 0xFF would lose data; e.g. 'A' (0x41
                    // 0x00) gives 0x41.
                    bytes[i] = byteArray[2 * i];
                }

                return bytes;
            }
            finally
            {
                // The managed buffer is zeroed, and the unmanaged copy zeroed and freed, before
                // control leaves the method.
                Array.Clear(byteArray, 0, length * 2);
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Clears this SecureString from memory
        /// </summary>
        void IDisposable.Dispose()
        {
            // Same effect as Clear; as an explicit interface member it runs only through an
            // IDisposable reference or a using statement.
            if (_data != null)
            {
                _data.Dispose();
                _data = null;
            }
        }
        #endregion

    }
}
