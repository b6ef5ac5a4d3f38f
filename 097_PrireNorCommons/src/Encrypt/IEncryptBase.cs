namespace PrireNor.Commons.Encrypt
{
    /// <summary>
    /// Contract for a single cipher, with a byte form and a string form of each direction; a
    /// decrypt call is expected to undo the matching encrypt call.
    /// </summary>
    public interface IEncryptBase
    {
        /// <summary>
        /// Data Decrypt reciving byte[] return byte[]
        /// </summary>
        byte[] DecryptData(byte[] data);

        /// <summary>
        /// Data decrypt resiving string return string
        /// </summary>
        string DecryptData(string data);

        /// <summary>
        /// Encrypt data reciving byte[] return byte[]
        /// </summary>
        byte[] EncryptData(byte[] data);

        /// <summary>
        /// Encrypt data reciving string return string
        /// </summary>
        string EncryptData(string data);
    }
}
