using System;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Specifies a contract to encrypt passwords.
    /// </summary>
    public interface IPasswordCryptographyService
    {
        /// <summary>
        /// Encrypts a string
        /// </summary>
        /// <param name="value">String value to encrypt</param>
        /// <returns>Encrypted value</returns>
        string Encrypt(string value);

        /// <summary>
        /// Decrypts a encrypted string
        /// </summary>
        /// <param name="data">Encrypted string value</param>
        /// <returns>Decrypted string</returns>
        string Decrypt(string data);
    }
}
