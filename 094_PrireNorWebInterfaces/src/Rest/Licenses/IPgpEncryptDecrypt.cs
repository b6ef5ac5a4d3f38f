using System.IO;

namespace PrireNor.Web.Interfaces.Rest.Licenses
{
    /// <summary>
    /// Interface used to define all methods needed for encrypt and decrypt files with PGP
    /// </summary>
    public interface IPgpEncryptDecrypt
    {
        /// <summary>
        /// armor and withIntegrityCheck are chosen by the caller on each call.
        /// </summary>
        Stream EncryptFile(byte[] inputDataData, string publicKey, bool armor, bool withIntegrityCheck);
        string DecryptAes(string encryptedText);
    }
}
