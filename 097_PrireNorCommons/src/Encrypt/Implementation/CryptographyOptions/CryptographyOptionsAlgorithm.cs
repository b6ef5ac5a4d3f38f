/*
 * Implements the EncryptBase operations by passing strings to the IPasswordCryptographyService,
 * which is found through the global service locator on each call. The byte-array overloads decode
 * the input with the encoding from _encryptUtil, run the string version and encode the result with
 * the same encoding. The bytes must therefore be valid text in that encoding to round-trip.
 */
namespace PrireNor.Commons.Encrypt.Implementation.CryptographyOptions
{
    using Prirenor.Injection;
    using PrireNor.Commons.CryptographyServices;
    
    /// <summary>
    /// Represents an Encrypt Option Cryptography algorithm
    /// </summary>
    public class CryptographyOptionsAlgorithm : EncryptBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CryptographyOptionsAlgorithm(IEncryptUtil encryptUtil)
            : base(encryptUtil)
        {
        }     
        public override string DecryptData(string data)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPasswordCryptographyService>.Service.Decrypt(data);
        }
        public override byte[] DecryptData(byte[] data)
        {
            return _encryptUtil.GetEncoding().GetBytes(DecryptData(_encryptUtil.GetEncoding().GetString(data)));
        }

        public override string EncryptData(string data)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPasswordCryptographyService>.Service.Encrypt(data);
        }

        public override byte[] EncryptData(byte[] data)
        {
            return _encryptUtil.GetEncoding().GetBytes(EncryptData(_encryptUtil.GetEncoding().GetString(data)));
        }
    }
}
