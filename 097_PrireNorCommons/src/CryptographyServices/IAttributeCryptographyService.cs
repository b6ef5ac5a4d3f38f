using System;
using System.Runtime.Remoting.Messaging;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Interface for a cryptography service
    /// </summary>
    public interface IAttributeCryptographyService
    {
        /// <summary>
        /// Encrypts the value and serializes it to a string (Used to save values into the BD)
        /// </summary>
        /// <param name="value">Value to encrypt</param>
        /// <returns>Encrypted value</returns>
        object EncryptData(object value);

        /// <summary>
        /// Decrypts a encrypted value (if value is encrypted)
        /// </summary>
        /// <param name="array">String value to decrypt</param>
        /// <returns>Decrypted value</returns>
        object DecryptData(object array);

        /// <summary>
        /// Decrypts a encrypted value (if value is encrypted)
        /// </summary>
        /// <param name="array">String value to decrypt</param>
        /// <returns>Decrypted value</returns>
        object DecryptValidData(object value);

        /// <summary>
        /// Indicates if the attribute is encrypted
        /// </summary>
        /// <param name="value">String value to decrypt</param>
        /// <returns>Decrypted value</returns>
        bool IsEncrypted(object value);

        /// <summary>
        /// Convert a byte array to a base64 string
        /// </summary>
        /// <param name="encryptedData">Data to convert</param>
        /// <returns>Converted value</returns>
        string ConvertToBase64(byte[] encryptedData);

        /// <summary>
        /// Decrypts a encrypted value
        /// </summary>
        /// <param name="possibleEncryptedString">String value to decrypt</param>
        /// <returns>Decrypted value</returns>
        object DecryptValidBase64(object possibleEncryptedString);

        /// <summary>
         /// Obtains the maximmum size of value that can store a base64 data value for a string of the target size
         /// </summary>
         /// <param name="maxLength">Size of the string</param>
         /// <returns>Maximum size to store</returns>
        int CalculateMaxLengthBytes(int maxLength);

        /// <summary>
        /// Allows to clean the key stored if any
        /// the key.
        /// </summary>
        void CleanKey();
    }
}
