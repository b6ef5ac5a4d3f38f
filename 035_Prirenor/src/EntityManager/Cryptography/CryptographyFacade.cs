/*
 * Process-wide singleton that hands encryption, decryption, Base64 and key operations to the
 * IAttributeCryptographyService resolved through the service locator. The service is looked up on
 * each call rather than kept in a field. Instance creates the single object lazily, checking for
 * null both before and inside a lock. Methods that take a value return null and DBNull.Value
 * unchanged without reaching the service.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.Commons.CryptographyServices;
using System;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.Cryptography
{
    public sealed class CryptographyFacade
    {
        /// <summary>
        /// A private constructor leaves Instance as the only way to get an object.
        /// </summary>
        private CryptographyFacade()
        {
        }

        private static readonly object _lockObject = new object();
        private static CryptographyFacade _instance;

        public static CryptographyFacade Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        // Rechecked under the lock because another thread may have created the
                        // instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new CryptographyFacade();
                        }
                    }
                }
                return _instance;
            }
        }

        public object EncryptData(object value)
        {
            // Database nulls and plain nulls pass through, so a missing column value stays missing
            // instead of being encrypted.
            if (value == null || value == DBNull.Value)
            {
                return value;
            }
            // The service is resolved from the locator on every call, so whatever implementation
            // the locator currently holds is the one used.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.EncryptData(value);
        }

        public object EncryptData(EDataType dataType, object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return value;
            }
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.EncryptData(value);
        }

        public object DecryptData(EDataType dataType, object array)
        {
            // Same pass-through rule as encryption: a null or DBNull input is returned as is.
            if (array == null || array == DBNull.Value)
            {
                return array;
            }
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.DecryptData(array);
        }

        public void CleanKey()
        {
            // Forwarded with no guard or return value.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.CleanKey();
        }

        public object DecryptValidData(EDataType dataType, object array)
        {
            if (array == null || array == DBNull.Value)
            {
                return array;
            }
            // Null and DBNull are returned untouched; everything else goes to the service's
            // DecryptValidData.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.DecryptValidData(array);
        }

        public string ConvertToBase64(byte[] encryptedData)
        {
            // The byte array goes to the service as given, with no null check at this level.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.ConvertToBase64(encryptedData);
        }

        public object DecryptValidBase64Data(object encryptedString)
        {
            // Unlike the other decrypt methods, this one has no null or DBNull shortcut; every
            // input reaches the service.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.DecryptValidBase64(encryptedString);
        }

        internal int CalculateMaxLengthBytes(int maxLength)
        {
            // Sizing is left entirely to the service; this wrapper only forwards the requested
            // length.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.CalculateMaxLengthBytes(maxLength);
        }

        internal bool IsEncrypted(object value)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service.IsEncrypted(value);
        }
    }
}
