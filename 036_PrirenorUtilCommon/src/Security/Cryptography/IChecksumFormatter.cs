namespace Prirenor.UtilCommon.Security.Cryptography
{
    /// <summary>
    /// Describe the behavior of a ChecksumFormatter
    /// </summary>
    public interface IChecksumFormatter
    {
        /// <summary>
        /// Formats the given bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        string Format(byte[] bytes);
    }
}
