// ReSharper disable once CheckNamespace
namespace PrireNor.Commons.CryptographyServices.Cloud
{
    /// <summary>
    /// Both operations take and return strings, so ciphertext is always carried as text.
    /// </summary>
    public interface ICloudCryptographyService
    {
        string EncryptDataToBase64(string dataToEncrypt);
        string DecryptDataFromBase64(string dataToDecrypt);
    }
}
