namespace PrireNor.Commons.Encrypt
{
    /// <summary>
    /// Facade over the encryption contracts; the encrypt methods default to the CRYPT_4_PRIRENOR
    /// cipher when no type is passed.
    /// </summary>
    public interface IEncryptionService
    {
        /// <summary>
        /// The type chosen here decides which prefix GetEncryptionPrefix later reports for the
        /// result.
        /// </summary>
        string EncryptData(string data, ECryptType cryptType = ECryptType.CRYPT_4_PRIRENOR);
        /// <summary>
        /// Takes no cipher type, so the encrypted value itself has to carry enough to pick the
        /// cipher.
        /// </summary>
        string DecryptData(string data);
        byte[] EncryptData(byte[] data, ECryptType cryptType = ECryptType.CRYPT_4_PRIRENOR);
        byte[] DecryptData(byte[] data);
        bool IsEncrypted(string data);
        bool IsEncrypted(byte[] data);
        string GenerateRandomPassword(int iMinLength, int iMaxLength);
        ECryptType GetEncryptionPrefix(string data);
        ECryptType GetEncryptionPrefix(byte[] data);
    }
}
