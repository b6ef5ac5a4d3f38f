using System.Text;

namespace PrireNor.Commons.Encrypt
{
    /// <summary>
    /// Defines the methods to have an encryption
    /// </summary>
    public interface IEncryptUtil
    {
        /// <summary>
        /// Determines whether the specified Value is crypted.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// 	<c>true</c> if the value is crypted; otherwise, <c>false</c>.
        /// </returns>
        bool IsEncrypted(byte[] data);

        /// <summary>
        /// Determines whether the specified Value is crypted from a string value.
        /// </summary>
        /// <param name="sValue">The Value.</param>
        /// <returns>
        /// 	<c>true</c> if the value is crypted; otherwise, <c>false</c>.
        /// </returns>
        bool IsEncrypted(string sValue);

        /// <summary>
        /// This method is an auxiliary to Prirenor product, generates a random password
        /// </summary>
        /// <param name="iMinLength">Length of the minimum password</param>
        /// <param name="iMaxLength">Length of the maximum password</param>
        string GenerateRandomPassword(int iMinLength, int iMaxLength);

        /// <summary>
        /// The encoding used to move between string values and the bytes that are checked for an
        /// encryption prefix.
        /// </summary>
        UTF8Encoding GetEncoding();

        /// <summary>
        /// Gets the encryption prefix.
        /// </summary>
        /// <param name="data">The data.</param>
        ECryptType GetEncryptionPrefix(byte[] data);

        /// <summary>
        /// Gets the encryption prefix.
        /// </summary>
        /// <param name="sValue">The Value.</param>
        ECryptType GetEncryptionPrefix(string sValue);
    }
}
