/*
 * Static facade over IEncryptionService for code that cannot take the service by injection. Each
 * call resolves the service through ServiceLocator.GlobalLazyComponentForLegacyCode and forwards
 * its arguments. The cipher formats, prefixes and failure behaviour are therefore whatever that
 * service implements, and nothing here holds state.
 */
using System;
using System.Security.Cryptography;
using System.Data.SqlClient;

using Prirenor.UtilCommon;

using PrireNor.Commons.Encrypt;
using Prirenor.Injection;

namespace PrireNor.Commons
{
    public class Encryption
    {

        public static void test()
        {
        }

        public static string DecryptString(string sKey, string sValue)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.DecryptData(sKey);
        }

        public static string DecryptString(string sValue)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.DecryptData(sValue);
        }   

        public static byte[] DecryptBytes(byte[] value)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.DecryptData(value);
        }

        /// <summary>
        /// Without an explicit type this encrypts with ECryptType.CRYPT_4_PRIRENOR, the same type
        /// EncryptBytes always uses; the overload taking an ECryptType lets the caller choose.
        /// </summary>
        [Obsolete]
        public static string EncryptString(string sValue)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.EncryptData(sValue, ECryptType.CRYPT_4_PRIRENOR);
        }

        public static byte[] EncryptBytes(byte[] value)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.EncryptData(value, ECryptType.CRYPT_4_PRIRENOR);
        }

        public static string EncryptString(string sValue, ECryptType _crypType)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.EncryptData(sValue, _crypType);
        }

        /// <summary>
        /// Both IsEncrypted overloads ask the service whether a value already carries encryption,
        /// which a caller can test before deciding to decrypt or encrypt it.
        /// </summary>
        public static bool IsEncrypted(string sValue)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.IsEncrypted(sValue);
        }

        public static bool IsEncrypted(byte[] data)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.IsEncrypted(data);
        }

        /// <summary>
        /// The bounds are passed on unchanged; the service decides how the length is chosen between
        /// them and what happens when the minimum exceeds the maximum.
        /// </summary>
        public static string GenerateRandomPassword(int iMinLength, int iMaxLength)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.GenerateRandomPassword(iMinLength, iMaxLength);
        }

        /// <summary>
        /// Returns the ECryptType that the service reads from the value, so data can be matched to
        /// the scheme that produced it.
        /// </summary>
        public static ECryptType GetEncryptionPrefix(string sValue)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.GetEncryptionPrefix(sValue);
        }

        public static ECryptType GetEncryptionPrefix(byte[] data)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service.GetEncryptionPrefix(data);
        }
		
    }
}
